/*
 * Drives the title screen. Start loads settings and save data, logs the device type and fades in,
 * then shows either the package web view or the title with banner ads. Button handlers start a
 * scene change through IOnButton, which plays a sound before fading to the named scene. The istap
 * and isotherescape flags block repeat presses; opening an outside link or mail sets
 * isotherescape, and OnApplicationPause clears it.
 */
using ActTransmission;
using EscapeSystem;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Home : MonoBehaviour
{
    [SerializeField]
    private ActPackage actpackage;

    [SerializeField]
    private AdEscapeBaner escape;

    [SerializeField] private GameObject title;
    [SerializeField] private GameObject osusume;
    [SerializeField] private GameObject dialogobj;
    [SerializeField] private FlushLight flsuhlight;
    [SerializeField] private List<GameObject> effects;
    private bool istap;
    private bool isotherescape = false;

    private static Action<GameObject> acq;

    IEnumerator Start()
    {
        if (AudioController.Instance != null)
        {
            AudioController.PlayMusic("title");
        }
        if (Singleton<AdInterstitial>.Instance != null)
        {
            Singleton<AdInterstitial>.Instance.AdSettingLoad();
        }

        flsuhlight.Init();
        flsuhlight.Play();
        CameraFade.SetCameraActive(true);
        CameraFade.IsLoadingTextShow = false;

        EscapeSystem.SaveDataUtility.Load();

        // When the package display is enabled, the title stays hidden and the web view loads
        // instead of the banners.
        var ispackage = actpackage.EnableDisplay();
        var data = new PostData("device_type", PublicMethod.StringBuild(DeviceInfo.GetAndroidType, ".", DeviceInfo.GetAndroidAPILevel));
        // The fade does not begin until the device-type log call has finished.
        yield return DataTransmission.LogToServer(false, data);

        CameraFade.IsFadeLock = false;
        yield return CameraFade.Start(CameraFade.Mode.Out, 0.5f);
        if (!ispackage)
        {
            title.SetActive(true);
        }

        CameraFade.IsLoadingTextShow = true;
        CameraFade.IsFadeLock = false;
        // Waits for the fade to end before loading the web view or showing banners.
        yield return new WaitWhile(() => CameraFade.IsActive);

        if (ispackage)
        {
            actpackage.LoadUniWebView();
        }
        else if (AdManager.Instance != null)
        {
            AdManager.Instance.BannerShow("上段バナー");
            AdManager.Instance.BannerShow("下段バナー");
        }
    }

    public void OnActPackageClose()
    {
        actpackage.Close();
        escape.Show();
        title.SetActive(true);
    }

    public void GameStart()
    {
        // Ignores the press during a fade, after a transition has already begun, or while an
        // outside link is open.
        if (CameraFade.IsActive || istap || isotherescape)
        {
            return;
        }
        // With save data present, a confirmation dialog is shown instead; OnYes then wipes the
        // data and starts the opening scene.
        if (dialogobj != null && SaveDataUtility.IsSaveData)
        {
            dialogobj.SetActive(true);
        }
        else
        {
            istap = true;
            // The effects list is indexed by button: 0 start, 1 stage select, 2 mail, 3 other
            // games, so it needs at least four entries.
            effects[0].SetActive(true);
            StartCoroutine(IOnButton("OP"));
        }
    }

    public void OnYes()
    {
        istap = true;
        // Reuses OnNo to play the back sound and hide the dialog before resetting save data.
        OnNo();
        SaveDataUtility.InitData();
        effects[0].SetActive(true);
        StartCoroutine(IOnButton("OP"));
    }
    public void OnNo()
    {
        if (AudioController.Instance != null)
        {
            AudioController.Play("back");
        }
        if (dialogobj != null)
        {
            dialogobj.SetActive(false);
        }
    }

    public void StageSelect()
    {
        if (CameraFade.IsActive || istap || isotherescape)
        {
            return;
        }
        istap = true;
        effects[1].SetActive(true);
        StartCoroutine(IOnButton("Select"));
    }
    public void OnOtherEscape()
    {
        isotherescape = true;
        effects[3].SetActive(true);
        string url = string.Empty;
        url = "https://apps.escapegames.example/other";
        Application.OpenURL(url);
    }
    void OnApplicationPause(bool pauseStatus)
    {
        // Opening a URL sends the app to the background; on that pause the flag is cleared and
        // every effect is hidden, so the buttons work again on return.
        if (pauseStatus && isotherescape)
        {
            isotherescape = false;
            effects.ForEach((GameObject element) => { element.SetActive(false); });
        }
    }

    IEnumerator IOnButton(string scenename, IEnumerator ienumerator = null)
    {
        if (AdManager.Instance != null)
        {
            if (AdManager.IsAd)
            {
                escape.Hide();
            }
            else
            {
                AdManager.Instance.BannerHide();
            }
        }

        if (AudioController.Instance != null)
        {
            AudioController.StopMusic(0.1f);
        }
        var audio = AudioController.Play("waterphone");
        // Waits for the sound's clip length, or 0.2 seconds if Play returned nothing, before
        // fading.
        yield return new WaitForSeconds(audio == null ? 0.2f : audio.clipLength);

        CameraFade.IsFadeLock = true;
        yield return CameraFade.Trans(0.25f, scenename);
    }

    public void OnMail()
    {
        isotherescape = true;
        effects[2].SetActive(true);
        string mailAddress = "support@escapegames.example";
        string subject = PublicMethod.StringBuild("android", " ", "1.0.3", " ", "七不思議", "：不具合報告");
        // The subject is escaped before it goes into the mailto URL.
        subject = PublicMethod.StringBuild(PublicMethod.MyEscapeURL(subject));

        string url = PublicMethod.StringBuild("mailto:", mailAddress, "?subject=", subject);
        Application.OpenURL(url);
    }
}

/*
 * Shows the active stage number as two digit sprites and plays the chain animation after the
 * loading text fades out.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PrisonEffect : MonoBehaviour
{
    [SerializeField] private Animation chains;
    [SerializeField] private List<Image> stageid;
    [SerializeField] private List<Sprite> numbers;

    private bool ischainfinish;

    public void Init()
    {
        // Example: stage 7 formats as 07, so the ones digit 7 goes to stageid[0] and the tens
        // digit 0 to stageid[1]; numbers must hold a sprite for each digit.
        var id = SceneMerge.GetActiveSceneID().ToString("d2");
        int first = 0, second = 0;
        int.TryParse(id[1].ToString(), out first);
        int.TryParse(id[0].ToString(), out second);

        stageid[0].sprite = numbers[first];
        stageid[1].sprite = numbers[second];
    }

    public Coroutine AnimaEffect()
    {
        chains.gameObject.SetActive(true);
        // Returns the coroutine so a caller can yield until the chains stop playing and are
        // hidden.
        return StartCoroutine(IAnimaEffect());
    }
    public void ChainAnimaFinish()
    {
        ischainfinish = true;
    }
    private IEnumerator IAnimaEffect()
    {
        yield return CameraFade.ILoadingTextFadeOut(0.1f);

        chains.Play();
        yield return new WaitWhile(() => chains.isPlaying);

        chains.gameObject.SetActive(false);
        yield return null;
    }
}

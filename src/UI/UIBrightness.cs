/*
 * Keeps a 0-1 slider, the ambient light's intensity and a saved preference in step. Init loads the
 * stored value (0.3 when none is saved) and applies it to the light. Slider changes call
 * OnValueChange to push the value to the light, and disabling or destroying the object writes the
 * value back.
 */
using UnityEngine;

namespace UI
{
    public class UIBrightness : MonoBehaviour, IUIObject
    {
        [SerializeField]
        private UISlider slider;
        private Seven_AmbienteLight ambientlight; // ゲーム本編に使用しているライトの明るさ変更用
        public float Value
        {
            get
            {
                return slider != null ? slider.value : 0;
            }
            set
            {
                if (slider != null)
                {
                    // Out-of-range values are clamped, so a stored 1.5 shows as 1 and is applied
                    // and saved as 1.
                    slider.value = Mathf.Clamp(value, 0, 1);
                }
            }
        }

        public void Init(BaseGameManager _manager)
        {
            ambientlight = _manager.GetAmbienteLight;
            Value = PlayerPrefs.GetFloat("ゲーム光度", 0.3f);
            OnValueChange();
        }

        /// <summary>
        /// 変更値を適用する
        /// </summary>
        public void OnValueChange()
        {
            if (ambientlight != null)
            {
                ambientlight.Intensity = Value;
            }
        }

        private void BrightnessChange(bool isset)
        {

        }

        private void OnDisable()
        {
            Save();
        }

        private void OnDestroy()
        {
            Save();
        }

        private void Save()
        {
            PlayerPrefs.SetFloat("ゲーム光度", Value);
        }
    }
}

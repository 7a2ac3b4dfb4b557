using System.Collections;
using UnityEngine;

namespace UI
{
    /// <summary>
    /// The text window: shows the lines of a TextDataAsset entry one at a time, running each line's
    /// start hook before it and its end hook after it. OnSend closes the line shown.
    /// </summary>
    public class UITextWindow : MonoBehaviour, IUIObject
    {
        /// <summary>
        /// How long a locked line stands before a send is taken.
        /// </summary>
        private const float LockTime = 0.3f;

        /// <summary>
        /// How long a line of the automatic form stands.
        /// </summary>
        private const float AutoTime = 2f;

        [SerializeField]
        private TextDataAsset data;

        [SerializeField]
        private UILabel label;

        [SerializeField]
        private GameObject window;

        [SerializeField]
        private Collider2D sendbutton;

        private BaseGameManager manager;
        private Coroutine showing;
        private bool issend;
        private bool islock;
        private float linetime;

        public TextDataAsset GetData
        {
            get { return data; }
        }

        /// <summary>
        /// Lines are being shown.
        /// </summary>
        public bool IsActive { get; private set; }

        /// <summary>
        /// The player cannot skip: a send is taken only once the line has stood a moment.
        /// </summary>
        public bool IsLock
        {
            get { return islock; }
            set { islock = value; }
        }

        /// <summary>
        /// The send button takes taps.
        /// </summary>
        public bool IsSendButtonColl
        {
            get { return sendbutton == null || sendbutton.enabled; }
            set { if (sendbutton != null) sendbutton.enabled = value; }
        }

        /// <summary>
        /// The lines left, the one shown included.
        /// </summary>
        public int IsTalkCount { get; private set; }

        /// <summary>
        /// Shows or hides the window's frame.
        /// </summary>
        public bool IsWindow
        {
            set { if (window != null) window.SetActive(value); }
        }

        /// <summary>
        /// The line shown, empty when none.
        /// </summary>
        public string GetText
        {
            get { return IsActive && label != null ? label.text : string.Empty; }
        }

        public void Init(BaseGameManager m)
        {
            manager = m;
            IsWindow = false;
        }

        public Coroutine OnShow(string leveltag, string calltag)
        {
            return Show(leveltag, calltag, true, -1f, false);
        }

        public Coroutine OnShow(string leveltag, string calltag, bool issendbutton)
        {
            return Show(leveltag, calltag, issendbutton, -1f, false);
        }

        /// <summary>
        /// Each line closes by itself after waittime.
        /// </summary>
        public Coroutine OnShow(string leveltag, string calltag, float waittime)
        {
            return Show(leveltag, calltag, false, waittime, false);
        }

        /// <summary>
        /// With isauto, the lines advance by themselves.
        /// </summary>
        public Coroutine OnShow(bool isauto, string leveltag, string calltag)
        {
            return Show(leveltag, calltag, !isauto, isauto ? AutoTime : -1f, false);
        }

        /// <summary>
        /// A scripted event's lines: the window stays until they are all read.
        /// </summary>
        public Coroutine OnEventShow(string leveltag, string calltag)
        {
            return Show(leveltag, calltag, true, -1f, false);
        }

        /// <summary>
        /// Lines outside the game (the opening and ending scenes).
        /// </summary>
        public Coroutine OnGameOutShow(string leveltag, string calltag)
        {
            return Show(leveltag, calltag, true, -1f, true);
        }

        private Coroutine Show(string leveltag, string calltag, bool issendbutton, float waittime, bool isgameout)
        {
            if (showing != null)
            {
                StopCoroutine(showing);
            }
            var text = data != null ? data.GetTextData(leveltag, calltag) : null;
            if (text == null)
            {
                return null;
            }
            if (sendbutton != null)
            {
                sendbutton.gameObject.SetActive(issendbutton);
            }
            showing = StartCoroutine(IShow(text, waittime));
            return showing;
        }

        private IEnumerator IShow(TextDataAsset.TextData text, float waittime)
        {
            IsActive = true;
            IsWindow = true;
            IsTalkCount = text.dataobjs.Count;
            foreach (var line in text.dataobjs)
            {
                yield return IHook(line.start);
                label.text = line.text;
                Debug.Log("text: " + line.text);
                issend = false;
                linetime = Time.time;
                if (waittime >= 0f)
                {
                    float until = Time.time + waittime;
                    yield return new WaitWhile(() => !issend && Time.time < until);
                }
                else
                {
                    yield return new WaitWhile(() => !issend);
                }
                label.text = string.Empty;
                yield return IHook(line.end);
                IsTalkCount--;
            }
            Close();
        }

        /// <summary>
        /// Runs a line's hook: its action, then its coroutine, which runs once and is then spent.
        /// </summary>
        private IEnumerator IHook(TextDataAsset.Hook hook)
        {
            if (hook.action != null)
            {
                hook.action();
            }
            if (hook.ienumerator != null)
            {
                var routine = hook.ienumerator;
                hook.ienumerator = null;
                yield return routine;
            }
        }

        /// <summary>
        /// The send button: closes the line shown.
        /// </summary>
        public void OnSend()
        {
            if (!IsActive || !IsSendButtonColl || (islock && Time.time - linetime < LockTime))
            {
                return;
            }
            if (AudioController.Instance != null)
            {
                AudioController.Play("UI_Btn");
            }
            issend = true;
        }

        public void OnClose()
        {
            if (showing != null)
            {
                StopCoroutine(showing);
                showing = null;
            }
            Close();
        }

        private void Close()
        {
            IsActive = false;
            IsTalkCount = 0;
            IsWindow = false;
            if (label != null)
            {
                label.text = string.Empty;
            }
        }
    }
}

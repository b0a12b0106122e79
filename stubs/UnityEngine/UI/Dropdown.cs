// Stand-in for Unity's UnityEngine.UI.Dropdown (engine not available here): a list of option texts and the chosen
// one, shown in captionText.
using System.Collections.Generic;

namespace UnityEngine.UI {
    public class Dropdown : Selectable {
        [SerializeField] Text m_CaptionText;
        [SerializeField] List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] int m_Value;

        public Text captionText { get { return m_CaptionText; } set { m_CaptionText = value; RefreshShownValue(); } }

        public int value {
            get { return m_Value; }
            set {
                m_Value = m_Options.Count == 0 ? 0 : Mathf.Clamp(value, 0, m_Options.Count - 1);
                RefreshShownValue();
            }
        }

        public void AddOptions(List<string> texts) {
            foreach (string t in texts) {
                m_Options.Add(new OptionData { text = t });
            }
            RefreshShownValue();
        }

        // Host side: the player picks the option with this text; false when there is none.
        public bool Select(string text) {
            int index = m_Options.FindIndex(o => o.text == text);
            if (index < 0) {
                return false;
            }
            value = index;
            return true;
        }

        void RefreshShownValue() {
            if (m_CaptionText != null) {
                m_CaptionText.text = m_Value < m_Options.Count ? m_Options[m_Value].text : "";
            }
        }

        [System.Serializable]
        public class OptionData {
            public string text;
        }
    }
}

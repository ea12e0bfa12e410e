/*
 * Stand-in for the I2 Localization plugin, not the plugin itself: English only, read from the
 * plain terms file Resources/Localization.csv (term,English). Localize puts its term's text on the
 * object's Text, filling {[NAME]} from a LocalizationParamsManager on the same object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        static Dictionary<string, string> terms;

        static Dictionary<string, string> Terms
        {
            get
            {
                if (terms != null) return terms;
                terms = new Dictionary<string, string>();
                foreach (string line in Resources.Load<TextAsset>("Localization").text.Split('\n'))
                {
                    int comma = line.IndexOf(',');
                    if (comma > 0) terms[line.Substring(0, comma)] = line.Substring(comma + 1).TrimEnd('\r').Replace("\\n", "\n");
                }
                return terms;
            }
        }

        /// <summary>
        /// Only English is looked up: overrideLanguage and the RTL arguments are ignored, whereas
        /// the real plugin translates into the current or given language and fixes right-to-left
        /// text.
        /// </summary>
        public static string GetTranslation(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true,
            bool applyParameters = false, GameObject localParametersRoot = null, string overrideLanguage = null)
        {
            if (Term == null || !Terms.TryGetValue(Term, out string text)) return null;
            if (applyParameters && localParametersRoot != null) text = ApplyParameters(text, localParametersRoot.GetComponent<ILocalizationParamsManager>());
            return text;
        }

        public static string GetTermTranslation(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true,
            bool applyParameters = false, GameObject localParametersRoot = null, string overrideLanguage = null)
            => GetTranslation(Term, FixForRTL, maxLineLengthForRTL, ignoreRTLnumbers, applyParameters, localParametersRoot, overrideLanguage);

        internal static string ApplyParameters(string text, ILocalizationParamsManager parameters)
        {
            int start;
            while (parameters != null && (start = text.IndexOf("{[")) >= 0)
            {
                int end = text.IndexOf("]}", start);
                if (end < 0) break;
                string value = parameters.GetParameterValue(text.Substring(start + 2, end - start - 2));
                if (value == null) break;
                text = text.Substring(0, start) + value + text.Substring(end + 2);
            }
            return text;
        }
    }

    public class Localize : MonoBehaviour
    {
        public string Term;

        void OnEnable() => OnLocalize();

        public void SetTerm(string primary)
        {
            Term = primary;
            OnLocalize();
        }

        public void OnLocalize()
        {
            string text = LocalizationManager.GetTranslation(Term);
            // Only a UI Text receives the text, while the real Localize also drives other targets
            // such as TextMesh Pro text.
            Text target = GetComponent<Text>();
            if (text == null || target == null) return;
            target.text = LocalizationManager.ApplyParameters(text, GetComponent<ILocalizationParamsManager>());
        }
    }

    public class LocalizationParamsManager : MonoBehaviour, ILocalizationParamsManager
    {
        readonly Dictionary<string, string> parameters = new Dictionary<string, string>();

        public string GetParameterValue(string Param) => parameters.TryGetValue(Param, out string v) ? v : null;

        public void SetParameterValue(string ParamName, string ParamValue, bool localize = true)
        {
            parameters[ParamName] = ParamValue;
            if (localize) GetComponent<Localize>()?.OnLocalize();
        }
    }
}

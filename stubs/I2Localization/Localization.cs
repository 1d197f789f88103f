// Stand-in for I2 Localization (I2.Loc): terms looked up in the loaded language sources for the current language.
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
	public static class ScriptLocalization
	{
		// FixForRTL is accepted; no right-to-left reshaping is done.
		public static string Get(string Term, bool FixForRTL = true)
		{
			return LocalizationManager.GetTranslation(Term);
		}
	}

	public static class LocalizationManager
	{
		public static readonly List<LanguageSource> Sources = new List<LanguageSource>();
		static string mCurrentLanguage = string.Empty;

		// The language chosen, or else the first language of the loaded sources.
		public static string CurrentLanguage
		{
			get
			{
				if (string.IsNullOrEmpty(mCurrentLanguage))
				{
					List<string> all = GetAllLanguages(true);
					return all.Count > 0 ? all[0] : string.Empty;
				}
				return mCurrentLanguage;
			}
			set
			{
				if (!GetAllLanguages(false).Contains(value))
				{
					Debug.LogWarning("I2 Localization: language '" + value + "' is in no source");
					return;
				}
				mCurrentLanguage = value;
				foreach (Localize l in Object.FindObjectsOfType<Localize>())
				{
					l.OnLocalize();
				}
			}
		}

		public static List<string> GetAllLanguages(bool SkipDisabled = true)
		{
			List<string> names = new List<string>();
			foreach (LanguageSource source in Sources)
			{
				foreach (LanguageData lang in source.mLanguages)
				{
					bool disabled = (lang.Flags & (byte)eLanguageDataFlags.DISABLED) != 0;
					if (!(SkipDisabled && disabled) && !names.Contains(lang.Name))
					{
						names.Add(lang.Name);
					}
				}
			}
			return names;
		}

		// The first non-empty translation of the term in the current language; the term itself when
		// no source holds one.
		public static string GetTranslation(string Term)
		{
			string language = CurrentLanguage;
			foreach (LanguageSource source in Sources)
			{
				string text = source.Translate(Term, language);
				if (!string.IsNullOrEmpty(text))
				{
					return text;
				}
			}
			return Term;
		}
	}

	public class LanguageData
	{
		public string Name;
		public string Code;
		public byte Flags;
	}

	public class TermData
	{
		public string Term = string.Empty;
		public string[] Languages = new string[0];
	}

	// A table of terms, one translation per language, registered with the manager while it lives.
	public class LanguageSource : MonoBehaviour
	{
		public List<LanguageData> mLanguages = new List<LanguageData>();
		public List<TermData> mTerms = new List<TermData>();
		readonly Dictionary<string, TermData> mDictionary = new Dictionary<string, TermData>();
		int mIndexed = -1;

		private void Awake()
		{
			if (!LocalizationManager.Sources.Contains(this))
			{
				LocalizationManager.Sources.Add(this);
			}
		}

		private void OnDestroy()
		{
			LocalizationManager.Sources.Remove(this);
		}

		internal string Translate(string term, string language)
		{
			if (term == null)
			{
				return null;
			}
			int index = mLanguages.FindIndex(l => l.Name == language);
			if (index < 0)
			{
				return null;
			}
			if (mIndexed != mTerms.Count)
			{
				mIndexed = mTerms.Count;
				mDictionary.Clear();
				foreach (TermData t in mTerms)
				{
					mDictionary[t.Term] = t;
				}
			}
			TermData data;
			if (!mDictionary.TryGetValue(term, out data) || index >= data.Languages.Length)
			{
				return null;
			}
			return data.Languages[index];
		}
	}

	// Puts the translation of its term into the object's label.
	public class Localize : MonoBehaviour
	{
		public string mTerm = string.Empty;

		private void OnEnable()
		{
			OnLocalize();
		}

		public void SetTerm(string primary)
		{
			mTerm = primary;
			OnLocalize();
		}

		// The secondary term (the font's in I2) changes nothing here.
		public void SetTerm(string primary, string secondary)
		{
			SetTerm(primary);
		}

		public void OnLocalize()
		{
			UILabel label = GetComponent<UILabel>();
			if (label != null && !string.IsNullOrEmpty(mTerm))
			{
				label.text = LocalizationManager.GetTranslation(mTerm);
			}
		}
	}
}

/*
 * Every 3 seconds, switches LocalizationManager to the next language in its list, wrapping from
 * the last to the first, or to the first if the current language is not listed.
 */
using UnityEngine;
using System.Collections.Generic;

namespace I2.Loc
{
	public class ToggleLanguage : MonoBehaviour 
	{
		void Start() {	Invoke ("test", 3); }

		void test()
		{
			List<string> Languages = LocalizationManager.GetAllLanguages();
            int index = Languages.IndexOf(LocalizationManager.CurrentLanguage);
			if (index<0)	index = 0; 
			else			index = (index+1)%Languages.Count;
			
			LocalizationManager.CurrentLanguage = Languages[index];
			Invoke ("test", 3);
		}
	}
}

/*
 * Fills the attached popup with the names of the loaded language assets, skipping null entries,
 * and selects the current language. Each later selection is written back to Localization. The
 * change handler is registered even when no languages were listed.
 */
using UnityEngine;

[RequireComponent(typeof(UIPopupList))]
[AddComponentMenu("NGUI/Interaction/Language Selection")]
public class LanguageSelection : MonoBehaviour
{
    UIPopupList mList;

    void Start ()
    {
        mList = GetComponent<UIPopupList>();

        if (Localization.instance != null && Localization.instance.languages != null && Localization.instance.languages.Length > 0)
        {
            mList.items.Clear();

            for (int i = 0, imax = Localization.instance.languages.Length; i < imax; ++i)
            {
                TextAsset ta = Localization.instance.languages[i];
                if (ta != null) mList.items.Add(ta.name);
            }

            mList.value = Localization.instance.currentLanguage;
        }

        EventDelegate.Add(mList.onChange, OnChange);
    }

    void OnChange ()
    {
        if (Localization.instance != null) Localization.instance.currentLanguage = UIPopupList.current.value;
    }
}

/*
 * Turns a row of buttons into tabs: clicking button k greys every tab, hides every content, then
 * highlights tab k and shows contents[k]. contents needs at least as many entries as tabs.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITabControl : MonoBehaviour
{
    public Button[] tabs;
    public GameObject[] contents;
    public uint showTab; 

    void Start()
    {
        uint k = 0;
        foreach (var tab in tabs)
        {
            SetTabOff(tab);

            // k is shared by every loop pass, so each listener captures its own copy; capturing k
            // itself would give every tab the final count.
            uint closureK = k;

            tab.onClick.AddListener(() =>
            {
                ShowTab(closureK);
            });

            k++;
        }

        ShowTab(showTab);
    }

    void ShowTab(uint tabIndex)
    {
        foreach (Button tab in tabs)
        {
            SetTabOff(tab);
        }

        foreach (GameObject content in contents)
        {
            content.SetActive(false);
        }

        showTab = tabIndex;

        // An index past the last tab, such as an out-of-range showTab, leaves every tab grey and
        // every content hidden.
        if (tabIndex < tabs.Length)
        {
            SetTabOn(tabs[tabIndex]);
            contents[tabIndex].SetActive(true);
        }
    }

    void SetTabOff(Button tab)
    {
        tab.image.color = new Color32(189, 189, 189, 255);
    }

    void SetTabOn(Button tab)
    {
        tab.image.color = new Color32(255, 255, 255, 255);
    }
}

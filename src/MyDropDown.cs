/*
 * Language picker. Start clones the template row until there is one row per language, fills each
 * row and marks the current language. The arrow button opens the list and covers the canvas with a
 * transparent blocker; a click on the blocker, or a choice of row, calls Hide. ValueChange loads
 * the chosen language's text.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MyDropDown : MonoBehaviour {
    public Canvas _rootCanvas;
    public Button _Arrow;
    public GameObject _DropdownList;
    public Transform _DropdownItem;
    public Text _selectedCurrent;

    private List<LanguageInfo> _LanguageInfoList;
    private GameObject _blocker;
    

    // Use this for initialization
    void Start () {
        _rootCanvas = GUIManager.Instance.m_MainCanvas.GetComponent<Canvas>();
        LANGUAGE_ID CurrentLanguageID = GameManager.Instance.GetCurrentLanguage();
        _LanguageInfoList = GameManager.Instance.GetGameData().GetLanguageInfos();
        // The template row counts as one, so Count - 1 clones give one row per language.
        for(int i = 0; i < _LanguageInfoList.Count - 1; i++)
        {
            Transform item = Instantiate(_DropdownItem);
            item.SetParent(_DropdownItem.parent);
            item.transform.localScale = new Vector3(1, 1, 1);
        }

        // Child i shows language i, so this relies on the rows' sibling order and on the parent
        // holding only rows.
        for (int i = 0; i < _DropdownItem.parent.childCount; i++)
        {
            LanguageInfo languageInfo = _LanguageInfoList[i];
            MyDropdownItem Item = _DropdownItem.parent.GetChild(i).GetComponent<MyDropdownItem>();
            if (CurrentLanguageID == languageInfo.languageID)
            {
                _selectedCurrent.text = languageInfo.name;
                Item.SetValue(true, languageInfo);
            }
            else
            {
                Item.SetValue(false, languageInfo);
            }
        }

        _Arrow.onClick.AddListener(() =>
        {
            ShowDropdownList();
        });
    }

    private void ShowDropdownList()
    {
        _DropdownList.SetActive(true);
        CreateBlocker(_rootCanvas);
    }

    private void CreateBlocker(Canvas rootCanvas)
    {
        _blocker = new GameObject("Blocker");
        RectTransform blockerRect = _blocker.AddComponent<RectTransform>();
        // Stretched anchors with zero sizeDelta make the blocker fill the root canvas.
        blockerRect.SetParent(rootCanvas.transform, false);
        blockerRect.anchorMin = Vector3.zero;
        blockerRect.anchorMax = Vector3.one;

        blockerRect.sizeDelta = Vector2.zero;
        Canvas blockerCanvas = _blocker.AddComponent<Canvas>();
        blockerCanvas.overrideSorting = true;
        Canvas dropdownCanvas = _DropdownList.GetComponent<Canvas>();

        blockerCanvas.sortingLayerID = dropdownCanvas.sortingLayerID;
        // One sorting order below the list's own Canvas keeps the blocker under the list, so only
        // clicks outside the list reach it; _DropdownList must have a Canvas.
        blockerCanvas.sortingOrder = dropdownCanvas.sortingOrder - 1;
        _blocker.AddComponent<GraphicRaycaster>();
        Image blockerImage = _blocker.AddComponent<Image>();
        // The clear Image is the blocker's raycast target, which lets its Button receive clicks.
        blockerImage.color = Color.clear;

        Button blockerButton = _blocker.AddComponent<Button>();
        blockerButton.onClick.AddListener(Hide);
    }

    public void ValueChange(LanguageInfo newValue)
    {
        GameManager.Instance.GetGameData().LoadGameText(newValue.languageID);
        _selectedCurrent.text = newValue.name;
        
    }

    public void Hide()
    {
        _DropdownList.SetActive(false);
        // Each open creates a new blocker, so each Hide destroys the current one.
        Destroy(_blocker);
    }
}

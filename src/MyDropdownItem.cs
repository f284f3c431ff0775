/*
 * One language row: SetValue fills it, and when its toggle turns on, ValueChange hands the
 * language to the owning MyDropDown and closes the list.
 */
using UnityEngine;
using UnityEngine.UI;

public class MyDropdownItem : MonoBehaviour {

    public Text _Text;

	[SerializeField]
    private Toggle _Toggle;

    public MyDropDown _MyDropDown;

	
    private LanguageInfo _LanguageInfo;

    public void SetValue(bool isOn,LanguageInfo LanguageInfo)
    {
        _Toggle = this.GetComponent<Toggle>();
        _Toggle.isOn = isOn;
        _LanguageInfo = LanguageInfo;
        _Text.text = _LanguageInfo.name;
    }

	public void ValueChange()
    {
        // Ignores toggle events that arrive before SetValue has assigned a language.
        if (_LanguageInfo == null) return;
		if(_Toggle.isOn) {
			_MyDropDown.ValueChange(_LanguageInfo);
            _MyDropDown.Hide();
        }
		
	}
	
}

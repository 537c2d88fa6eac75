using UnityEngine;

public class csHeroProgressBarController : UIFollowTarget
{
	// 2017.02.13 테스팅 골드 표시
	public UILabel mMoneyLabel;
	
	// 게이지.
	public UISlider mHpBar;
	public UISlider mGoldBar;
	
	// 게이지 감소시 흰색 처리.
	public csHpBarWhite mWhtie;

	//2017.05.03 UI MAX Hp / Hp Label 추가
	public UILabel mMaxHpLabl;
	public UILabel mHpLabel;
	public GameObject mMoneyObj;
	
	public void SetHpProgressBar(float _maxHp, float _currentHp)
	{
		// The fraction is clamped to 0 for negative hp; a zero max hp gives a non-finite value.
		float _value = _currentHp / _maxHp;
		if (_currentHp < 0) // 2016.04.13 체력 UI 범위값 에러
		{ 		
			_currentHp = 0;
		 	_value = 0; 
		}
		// A rise goes through the white bar's add effect, while a fall sets the slider now and
		// shows the white trail.
		if(_value > mHpBar.value)
		{
			mWhtie.HpAdd(_value);
		}
		else
		{
			mHpBar.value = _value;
			mWhtie.Show( _value );
		}
		
		//2017.05.03 UI MAX Hp / Hp Label 추가
		if(mHpLabel != null)
		{
			mHpLabel.text = ((int)_currentHp).ToString();
			mMaxHpLabl.text = "/ " + ((int)_maxHp).ToString();
		}
	}

	public void SetGoldProgressBar( float _maxGold, float _currentGold )
	{
		float _value = _currentGold / _maxGold;
		mGoldBar.value = _value;
		
		SetMoneyLabel(_maxGold.ToString(), _currentGold.ToString());
	}

	public void SetMoneyLabel(string _max, string _current)
	{
		mMoneyLabel.text = _current + "/" + _max;
	}
}

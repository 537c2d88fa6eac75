/*
 * Announces a received reward. ShowPopup turns on the item, hero or chest view chosen by _type,
 * fills it, then writes _name into a localized title; ButtonActionClose destroys the whole popup
 * object.
 */
using UnityEngine;

public class csGetIncentivePopup : MonoBehaviour {
		
		public UILabel mTilteLabel;
		public GameObject mHeroObj;
		public UILabel mHeroClassLabel;
		public UISprite mHeroSprite;
		public GameObject mItemObj;
		public UISprite mItemSprite;
		public UISprite mItemTypeSprite;
		public UILabel mItemValueLabel;
		public GameObject mChestObj;
		public UISprite mTopSprite;
		public UISprite mBottomSprite;
		
		public UILabel mGetItemNameLabel;
		
		public void ShowPopup(string _type, string _name, string _itemSprite, string _class, string _value="")
		{
				if(_type=="Item") {
					mItemObj.SetActive(true);
					mItemSprite.spriteName = _itemSprite;
					mItemTypeSprite.spriteName = _class;
					mItemValueLabel.text = _value;
				}
				else if(_type=="Hero") {
					mHeroObj.SetActive(true);
					mHeroSprite.spriteName = _itemSprite;
					mHeroClassLabel.text = _class;
				}
				else if(_type=="Chest") {
					mChestObj.SetActive(true);
					// Chest art comes in two halves named from _class; for example, class red
					// gives box_red_2 on top and box_red_1 below.
					mTopSprite.spriteName = "box_"+_class+"_2";
					mBottomSprite.spriteName = "box_"+_class+"_1";
				}
				
		        // The title is set for every _type, including ones that match no view.
		        string temp = LO.UILabelString("Text_1_131");
		        temp = temp.Replace("[VALUE]", _name);
		        mGetItemNameLabel.text = temp;
				
		}
		
		public void ButtonActionClose()
		{
				Destroy(gameObject);
		}
}

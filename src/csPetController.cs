/*
 * Shows one pet object based on stored purchase and equip flags for three pet slots. RefreshPet
 * finds the equipped, bought slot, stores its 1-based number in mSelectPet, and creates the pet if
 * none exists. SettingPetIndex retargets the existing pet or creates one, and DeletePet destroys
 * it.
 */
using UnityEngine;

public class csPetController : MonoBehaviour {

	public GameObject mPetObj;
	csPetMoveController mPetMoveController;
	string mSelectPet = string.Empty; 

	// Use this for initialization
	void Start () {

		RefreshPet ();

	}

	public void RefreshPet(){
	
		// Slots 0 to 2 map to pet numbers 1 to 3, and any slot not bought is forced to unequipped.
		// If several slots are equipped, the last one sets mSelectPet, but only the first one
		// creates the object.
		for (int i = 0; i < 3; i++) {
		
			string state = csPlayerSecure.GetInstance().GetString("Pet_" + i.ToString() + "_BuyState");

			if( state == "Y" ){
			
				string equip = csPlayerSecure.GetInstance().GetString("Pet_" + i.ToString() + "_EquipState");

				if( equip == "Y" ){
					mSelectPet = (i+1).ToString();

					if(mPetObj == null){
						CreatePet();
					}
				}
			} else {
				csPlayerSecure.GetInstance().SetString("Pet_" + i.ToString() + "_EquipState","N");
			}

		}

	}

	void CreatePet(){
		mPetObj = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString ("char/PetBase", string.Empty);
		mPetObj.transform.position = new Vector3( 0 , 0, 0 );
		
		mPetMoveController = mPetObj.GetComponent<csPetMoveController>();
		mPetMoveController.PetImageSetting ();
		mPetMoveController.mPetIndex = mSelectPet;
		mPetMoveController.mIsPlay = true;
	}

	public void DeletePet(){
		if(mPetObj != null){
			mSelectPet = "0";

			Destroy(mPetObj);
		}
	}

	public void SettingPetIndex(string _index){


		mSelectPet = _index;

		if(mPetObj != null){
			mPetMoveController.mPetIndex = mSelectPet;
		} else {

			CreatePet();

		}

	}
}

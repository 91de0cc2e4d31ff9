/*
 * A character shop screen. PurchaseableCharacter stores ownership in PlayerPrefs under "character"
 * plus its index, and CharacterSelection pages through the array, showing the sprite and switching
 * between the buy, select and done buttons. The chosen index is kept under "selectedCharacter".
 * Button handlers play a tap sound, then delay their follow-up by 0.167 seconds through Invoke,
 * which finds the method by its string name, so renaming those methods makes the calls stop
 * working.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class PurchaseableCharacter{
	public Sprite character;
	public int price;
	public int characterIndex;

	/// <summary>
	/// Only a stored value of exactly 1 counts as owned; a missing key reads as 0.
	/// </summary>
	public bool GetIsPurchased(){
		bool isPurchased = false;
		string storeKey = "character"+characterIndex;
		if (PlayerPrefs.GetInt (storeKey,0)==1){
			isPurchased = true;
		}
		return isPurchased;
	}
	/// <summary>
	/// The key is written only when DeductCoins reports success, so a failed payment leaves
	/// ownership unchanged and returns false.
	/// </summary>
	public bool PurchaseThisCharacter(){
		bool isPurchased = false;
		string storeKey = "character"+characterIndex;
		if(GameManager.getInstance.DeductCoins(price)){
			PlayerPrefs.SetInt (storeKey,1);
			isPurchased = true;
		}

		return isPurchased;
	}

}

public class CharacterSelection : MonoBehaviour {

	public PlayerAnimator playerAnimator;
	public PurchaseableCharacter[] allPurchaseableCharacters;
	public Text characterPriceTxt;
	public Image character;
	/// <summary>
	/// Index into allPurchaseableCharacters; OnEnable reads it without a bounds check, so it must
	/// be inside the array when the screen is enabled.
	/// </summary>
	public int currentCharacter;

	public GameObject buyBtn;
	public GameObject selectBtn;
	public GameObject doneBtn;

	void OnEnable(){
		character.sprite = allPurchaseableCharacters [currentCharacter].character;
		UpdateButtonsAndPrice ();
	}

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void OnClickNextCharacter(){
		AudioManager.getInstance.PlayEffect (SOUNDEFFECT.UITAP);
		// Paging stops at either end instead of wrapping, so at the last index a tap only plays
		// the sound.
		if (currentCharacter < allPurchaseableCharacters.Length - 1) {
			currentCharacter++;
			character.sprite = allPurchaseableCharacters [currentCharacter].character;
			Invoke ("OnChangeCharacter", 0.167f);
			UpdateButtonsAndPrice ();
		}
	}
	public void OnClickPreviousCharacter(){
		AudioManager.getInstance.PlayEffect (SOUNDEFFECT.UITAP);
		if (currentCharacter >0) {
			currentCharacter--;
			character.sprite = allPurchaseableCharacters [currentCharacter].character;
			Invoke ("OnChangeCharacter", 0.167f);
			UpdateButtonsAndPrice ();
		}
	}
	void OnChangeCharacter(){
	}

	void UpdateButtonsAndPrice(){
		// For the selected character only done shows and the price text keeps its old value;
		// otherwise the price is shown and ownership decides between select and buy.
		if (currentCharacter == PlayerPrefs.GetInt ("selectedCharacter", 0))
		{
			buyBtn.SetActive (false);
			selectBtn.SetActive (false);
			doneBtn.SetActive (true);

		} 
		else {
			characterPriceTxt.text = allPurchaseableCharacters [currentCharacter].price.ToString();

			if (allPurchaseableCharacters [currentCharacter].GetIsPurchased() == true){
				selectBtn.SetActive (true);
				doneBtn.SetActive (false);
				buyBtn.SetActive (false);

			} else {
				selectBtn.SetActive (false);
				doneBtn.SetActive (false);
				buyBtn.SetActive (true);
			}
		}
	}

	public void OnClickSelectCharacter(){
		AudioManager.getInstance.PlayEffect (SOUNDEFFECT.UITAP);
		PlayerPrefs.SetInt ("selectedCharacter", currentCharacter);
		Invoke ("OnCompleteCharacterSelection", 0.167f);
	}

	void OnCompleteCharacterSelection(){
		UpdateButtonsAndPrice ();
		playerAnimator.UpdateCharacter ();
	}

	public void OnClickBuyCharacter(){
		AudioManager.getInstance.PlayEffect (SOUNDEFFECT.UITAP);
		// The purchase result is ignored here; the delayed refresh rereads ownership, so a failed
		// buy keeps showing the buy button.
		allPurchaseableCharacters [currentCharacter].PurchaseThisCharacter();
		Invoke ("OnCompleteCharacterPurchase", 0.167f);
	}
	void OnCompleteCharacterPurchase(){
		UpdateButtonsAndPrice ();
	}

	/// <summary>
	/// After the delay the whole selection object is deactivated, so OnEnable refreshes the sprite
	/// and buttons the next time it opens.
	/// </summary>
	public void OnClcikDone(){
		AudioManager.getInstance.PlayEffect (SOUNDEFFECT.UITAP);
		Invoke ("DismissCharacterSelection", 0.167f);
	}
	void DismissCharacterSelection(){
		gameObject.SetActive (false);
	}
}

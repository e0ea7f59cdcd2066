/*
 * Shows one rentable pet and buys it. When the main player has enough soul, an RPC deducts the
 * price on all clients, the pet is spawned for the player, and the screen returns to combat. When
 * soul is short, the button does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_RentPetItem : MonoBehaviour {
	
	public Text petNameText;
	public Text priceText;
	
	private StaticData_FollowPetItem petData;
	
	public void Update_RentPetItem(StaticData_FollowPetItem pData){
		petData = pData;
		petNameText.text = petData.petName;
		priceText.text = petData.price.ToString();
	}

	public void OnBTNCallback_Buy(){
		if(CombatFieldInfo.instance.mainPlayer.soul >= petData.price)
		{
			CombatFieldInfo.instance.mainPlayer.photonView.photonView.RPC("AdjustSoulNetwork", PhotonTargets.All, -petData.price);
			CombatFieldUtils.SpawnFollowPetForRole(petData.petId, CombatFieldInfo.instance.mainPlayer);
			PlayerInput.EnableInput();
			UIManager.instance.ShowUI_CombatField();
		}
	}
	
	public void Dispose()
	{
		petData = null;
	}
	
}

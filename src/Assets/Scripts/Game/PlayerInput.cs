using UnityEngine;

public class PlayerInput : MonoBehaviour {
	static bool isInputEnabled = true;

	public static void EnableInput(){
		isInputEnabled = true;
	}

	public static void DisableInput(){
		isInputEnabled = false;
		//stop the player where he stands: the pad's release will not reach him.
		CombatFieldInfo.instance.mainPlayer.OnUpdateMoveDir(Vector2.zero);
	}

	void Start(){
		UI_Controller_Input inputPanel = UIManager.instance.combatfieldPanel.inputPanel;
		inputPanel.Event_OnClickActionBTN += OnClickActionBTN;
		inputPanel.movepad.Event_OnUpdateMovement += OnUpdateMovement;
	}

	void OnClickActionBTN(string actionOrder, bool isKeyDown){
		if(isInputEnabled){
			CombatFieldInfo.instance.mainPlayer.roleStateMachine.ExecuteActionState(actionOrder, isKeyDown);
		}
	}

	void OnUpdateMovement(Vector2 moveDir){
		if(isInputEnabled){
			CombatFieldInfo.instance.mainPlayer.OnUpdateMoveDir(moveDir);
		}
	}
}

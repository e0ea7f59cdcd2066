/*
 * Routes the combat panel's action buttons and move pad to the main player while a static switch
 * allows input. The HP bottle order is handled here, on key down only; other orders go to the
 * player's state machine.
 */
using UnityEngine;

public class PlayerInput : MonoBehaviour {
	/// <summary>
	/// Static, so all instances and the static methods share one switch.
	/// </summary>
	static bool isInputEnabled = true;
	public const string HPBOTTLE_ORDER = "ACTION_HPBOTTLE";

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
			if(actionOrder == HPBOTTLE_ORDER){
				if(isKeyDown) UseHPBottle(CombatFieldInfo.instance.mainPlayer);
				return;
			}
			CombatFieldInfo.instance.mainPlayer.roleStateMachine.ExecuteActionState(actionOrder, isKeyDown);
		}
	}

	//a bottle heals a hurt player by Config.HPBOTTLE_HEALHP.
	static void UseHPBottle(CombatRole_Player player){
		// No bottle is spent on a dead player, when none are left, or at full HP.
		if(player.isDie || player.curHPBottle <= 0 || player.roleAttr.curHP >= player.roleAttr.curMaxHP){
			return;
		}
		// The count drops before the heal, and the use animation plays alongside.
		player.OnSetHPBottle(player.curHPBottle - 1);
		player.roleStateMachine.ExecuteAnyAnimActionState("UseItem");
		player.roleAttr.AdjustHP(Config.HPBOTTLE_HEALHP, true);
	}

	void OnUpdateMovement(Vector2 moveDir){
		if(isInputEnabled){
			CombatFieldInfo.instance.mainPlayer.OnUpdateMoveDir(moveDir);
		}
	}
}

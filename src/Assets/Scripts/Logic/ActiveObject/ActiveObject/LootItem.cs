/*
 * Networked loot pickup on the combat field. InitLootItemNetwork loads the loot data by id,
 * attaches a pooled model and picks button or collision pickup. LaunchLootItem then flies the
 * item, inactive, from a start point to a target point and activates it on landing. A randomised
 * timer may then run down, after which the master client has every client play Disappear and then
 * Dispose. Picking the item up reports to the master and deactivates it locally.
 */
using UnityEngine;
using System.Collections;

public class LootItem : ActiveObject_Base
{

    public StaticData_LootItem itemData;

    //消失相关
    private bool isDisappear;
    private float disappearLife;

    [PunRPC]
    public override void InitObject()
    {
        base.InitObject();

        objType = Enum_ActiveObjectType.E_LootItem;
    }
    [PunRPC]
    public void InitLootItemNetwork(int lootId)
    {
        StaticData_LootItem itemData = StaticDataManager.lootItemLib.GetLootItemById(lootId);
        this.activeSound = itemData.pickSound;
        this.itemData = itemData;

        // The model comes from the object pool and sits under this object at its position, which
        // is why Dispose hands it back to the pool.
        Transform model = ObjectPool.instance.GetObjectByResPath("LootItem/" + itemData.resPath, true);
        model.SetParent(this.transform);
        model.position = this.transform.position;
        modelManager = model.GetComponent<ActiveObject_ModelManager>();
        modelManager.aniController.initialSkinName = itemData.skinName;
        modelManager.aniController.Initialize(true);
        // Items flagged isNeedPick wait for a button press; any other item is collected by
        // touching it.
        if (itemData.isNeedPick)
        {
            actionType = Enum_ActiveActionType.E_BtnClick;
        }
        else
        {
            actionType = Enum_ActiveActionType.E_Collision;
        }
        InitObject();
    }

    [PunRPC]
    public void LaunchLootItem(Vector3 sPos, Vector3 tPos, float time)
    {
        transform.position = sPos;
        SetActive(false);

        StartCoroutine(MoveLootItem(sPos, tPos, time));
    }

    IEnumerator MoveLootItem(Vector3 sPos, Vector3 tPos, float time)
    {
        
        // Ground motion is linear at constant speed: sPos (0,0,0), tPos (3,0,0) and time 0.5 give
        // 6 units per second. With time 0 the loop is skipped and the item snaps to tPos.
        Vector3 moveDir = (tPos - sPos).normalized;
        float speed = (tPos - sPos).magnitude / time;
        float passedTime = 0;
        float totalTime = time;
        float yHeight = Random.Range(1f, 2f);
        Vector3 tempPos = modelManager.transform.localPosition;
        modelManager.aniController.state.SetAnimation(0, "Spawn", true);
        while (time > 0)
        {
            transform.position += moveDir * speed * TimeManager.deltaTime;
            time -= TimeManager.deltaTime;
            passedTime += TimeManager.deltaTime;
            // Only the model's local y lifts, by yHeight times the sine of half the elapsed
            // fraction; halfway that is sin(0.25), about a quarter of yHeight. It is reset to 0 on
            // arrival.
            tempPos.y = Mathf.Sin(passedTime / totalTime / 2 ) * yHeight;
            modelManager.transform.localPosition = tempPos;
            modelManager.OnYChanged(transform.position.y);
            yield return null;
        }
        transform.position = tPos;
        modelManager.OnYChanged(transform.position.y);
        tempPos.y = 0;
        modelManager.transform.localPosition = tempPos;
        modelManager.RecalculateBodyBox(true,true);
        OnMoveLootItemFinished();
    }

    public void OnMoveLootItemFinished()
    {
        modelManager.aniController.state.SetAnimation(0, "Idle", true);
        SetActive(true);

        if (itemData.disappearTime > 0)
            isDisappear = true;
        else
            isDisappear = false;
        // The lifetime gets up to two seconds of random jitter either way, floored at 0, so a
        // disappearTime of 10 gives 8 to 12 seconds.
        disappearLife = Mathf.Max(0, itemData.disappearTime + Random.Range(-2f,2f));
    }

    void Update()
    {
        if (isActive)
        {
            if (isDisappear)
            {
                if (disappearLife >= 0)
                {
                    disappearLife -= TimeManager.deltaTime;
                    // OnDoDisappear fires once, on the first frame the timer drops below 0,
                    // because the >= 0 check then stops the countdown.
                    if (disappearLife < 0)
                    {
                        OnDoDisappear();
                    }
                }
            }
        }
    }

    void OnDoDisappear()
    {
        if (PhotonNetwork.isMasterClient)
        {
            photonView.RPC("OnDoDisappearAnim", PhotonTargets.All);
        }
    }

    [PunRPC]
    void OnDoDisappearAnim()
    {
        modelManager.aniController.state.SetAnimation(0, "Disappear", false);
        modelManager.aniController.state.Complete += ModelManager_aniController_state_Complete;
    }

    private void ModelManager_aniController_state_Complete(Spine.TrackEntry trackEntry)
    {
        if (trackEntry.Animation.Name == "Disappear")
        {
            modelManager.aniController.state.Complete -= ModelManager_aniController_state_Complete;
            if (PhotonNetwork.isMasterClient)
            {
                photonView.RPC("Dispose", PhotonTargets.All);
            }
        }
    }

    public override void OnRoleActive(CombatRole role)
    {
        base.OnRoleActive(role);
        // The master gets the local player id, the picking role's view id and this item's view id;
        // SetActive(false) follows without waiting for its reply.
        MultiPlay_Logic.instance.photonView.RPC("OnPickUpLoot", PhotonTargets.MasterClient, PhotonNetwork.player.ID, role.photonView.viewID, photonView.viewID);
        SetActive(false);
    }

    [PunRPC]
    public void Dispose()
    {
        CombatFieldInfo.instance.RemoveActiveObject(this);
        // The model goes back to the pool before Destroy, since Unity's Destroy also removes child
        // objects that are still attached.
        ObjectPool.instance.RecycleObject(modelManager.transform);
        Destroy(gameObject);
    }
}

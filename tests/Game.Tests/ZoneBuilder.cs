using UnityEngine;

// What a level scene holds, built as the engine loads it: a zone with its camera area, entrances, enemy entries and exits.
public static class ZoneBuilder
{
	public static CombatField_Zones Build(string name, Rect area, params Vector2[] entrances)
	{
		CombatField_Zones zone = Engine.BuildSceneObject<CombatField_Zones>(name);
		zone.zoneData.cameraArea = area;
		for (int i = 0; i < entrances.Length; i++)
		{
			// An entrance's index is its position in the arguments.
			zone.entranceList.Add(Child(zone, "Entrance_" + i, entrances[i]));
		}
		return zone;
	}

	public static SceneEdit_Role AddEnemy(CombatField_Zones zone, int roleId, int aiId, Vector2 pos)
	{
		SceneEdit_Role role = Child(zone, "Enemy_" + roleId, pos, typeof(SceneEdit_Role)).GetComponent<SceneEdit_Role>();
		role.roleId = roleId;
		role.roleAiId = aiId;
		// The attribute id is always the role id.
		role.roleAttrId = roleId;
		role.roleMissionId = 1;
		return role;
	}

	// an exit: a box of half size 1 at pos
	public static CombatField_ZoneItem_Leave AddLeave(CombatField_Zones zone, Vector2 pos, int selfEntranceIdx)
	{
		CombatField_ZoneItem_Leave leave = Child(zone, "Leave_" + selfEntranceIdx, pos, typeof(CombatField_ZoneItem_Leave)).GetComponent<CombatField_ZoneItem_Leave>();
		leave.selfEntranceIdx = selfEntranceIdx;
		// Every exit gets a hint component on its treasure hint.
		Engine.AddSceneComponent<CombatField_LeaveHintItem>(leave.treasureExitHint);
		zone.zoneData.leaveZoneList.Add(leave);
		return leave;
	}

	// an active object placed in the scene, spawned from its prefab when the zone starts
	public static SceneEdit_ActiveObject AddActiveObject(CombatField_Zones zone, string resPath, Vector2 pos)
	{
		SceneEdit_ActiveObject obj = Child(zone, resPath, pos, typeof(SceneEdit_ActiveObject)).GetComponent<SceneEdit_ActiveObject>();
		obj.resPath = resPath;
		return obj;
	}

	static Transform Child(CombatField_Zones zone, string name, Vector2 pos, params System.Type[] types)
	{
		Transform t = Engine.BuildSceneObject(name, types).transform;
		t.SetParent(zone.transform);
		// Z is set equal to y.
		t.position = new Vector3(pos.x, pos.y, pos.y);
		return t;
	}
}

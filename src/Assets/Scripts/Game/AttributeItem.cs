//a role stat: the basic value from the tables and the current one with equipment, talents, passives and buffs added.
[System.Serializable]
public class AttributeItem {
	//the key protected values are XOR-ed with, drawn once per run of the game.
	public static byte _byteXor = (byte)new System.Random().Next(1, 256);

	public float basic;
	public float current;

	public void SetBasic(float value){
		basic = value;
		current = value;
	}
}

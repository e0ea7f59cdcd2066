//the key protected values are XOR-ed with, drawn once per run of the game.
public class AttributeItem {
	public static byte _byteXor = (byte)new System.Random().Next(1, 256);
}

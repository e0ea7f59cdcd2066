/*
 * A serializable int pair that the save data keeps in lists.
 */
using System;

[Serializable]
public struct Vec2 {
	public int x;
	public int y;

	public Vec2(int x, int y){
		this.x = x;
		this.y = y;
	}
}

using UnityEngine;

/// <summary>
/// Something on the track the player's car picks up or hits.
/// </summary>
public class Item : MonoBehaviour
{
	public enum TypeItem { Coin, Bill, Sprint, Magnet, Multiply, Symbol1, Symbol2, Symbol3, Symbol4, Obstacle_Barricade }

	public TypeItem typeItem;
}

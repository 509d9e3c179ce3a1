/// <summary>
/// What a reward pays out: coins, or an animal (character).
/// </summary>
public enum ItemType
{
	Coin,
	Animal
}

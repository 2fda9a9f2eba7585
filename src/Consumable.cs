/// <summary>
/// Price row of one consumable, as ConsumableData reads it.
/// </summary>
public class Consumable
{
	public EConsumableType ItemType = EConsumableType.Bomb;
	public int Price;
	public EPriceType PriceType = EPriceType.Orbs;
}

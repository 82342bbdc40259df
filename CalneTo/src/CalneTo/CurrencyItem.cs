/*
 * Holds one currency's name, its current value and the direction of its last value change, which
 * starts at NA.
 */
namespace CalneTo
{
	using Direction = Config.direction;
	public class CurrencyItem
	{
		private string name;
		private double val;
		public Direction EDir = Direction.NA;
		public string Name
		{
			get{return name;}
			set{name = value;}
		}
		public double Val
		{
			get{return val;}
			set{val = value;}
		}
		public CurrencyItem(){}
		public CurrencyItem(double inVal)
		{
			val = inVal;
		}
	}
}

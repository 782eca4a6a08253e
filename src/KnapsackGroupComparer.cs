/*
 * Orders knapsack items by splitting the item type number into a tier and a group and comparing
 * tier first, then group. Types of 1000 and above use the hundreds as the tier and the last two
 * digits as the group. For example, 1203 gives tier 12 and group 3. Smaller types use the tens as
 * the tier and the last digit as the group, so 53 gives tier 5 and group 3.
 */
using System.Collections.Generic;

public class KnapsackGroupComparer : IComparer<KnapsackItem>
{
	public KnapsackGroupComparer() { }
	
	public int Compare(KnapsackItem xItem, KnapsackItem yItem)
	{
		int x = (int)xItem.GetItemType();
		int y = (int)yItem.GetItemType();
		
		int xG = x % 100;
		int yG = y % 100;
		int xT = x / 100;
		// A hundreds quotient below 10 means the number is under 1000, so the split switches to
		// tens and ones.
		if (xT < 10)
		{
			xT = x / 10;
			xG = x % 10;
		}
		int yT = y / 100;
		if (yT < 10)
		{
			yT = y / 10;
			yG = y % 10;
		}
		int greater = 1;
		int less = -1;
		
		if (xT > yT)
			return greater;
		else if (xT < yT)
			return less;
		else
		{
			if (xG > yG)
				return greater;
			else if (xG < yG)
				return less;
			else
				return 0;
		}
	}
}

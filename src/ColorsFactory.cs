/*
 * Holds UI colors, set in the scene or defaulted in field initializers, and exposes them through a
 * static instance registered in Awake. Lookup methods map an id or type to an array entry and fall
 * back to the first entry when the index is out of range, so each looked-up array needs at least
 * one element. GetInstance returns null until some instance has run Awake.
 */
using UnityEngine;

public class ColorsFactory : MonoBehaviour 
{
    /// <summary>
    /// Last instance to run Awake; a second instance logs an error but still replaces the first.
    /// </summary>
    static private ColorsFactory instance_ = null;
    public Color allDreamWorkColor;
	public Color[] nobilityColors;
	public Color[] armamentColors;
	public Color[] chatColors;
	public Color[] budoSuccessBox;
    /// <summary>
    /// Six default entries, index 0 to 5; unlike the arrays above, no guarded getter reads this
    /// one.
    /// </summary>
    public Color[] sailorQualityColors = new Color[]{ new Color(1, 1, 1, 1),
                                                    new Color(0.807843137254902f, 0.772549019607843f, 0.721568627450981f, 1.0f),
                                                    new Color(0.556862745098039f, 0.772549019607843f, 0.384313725490196f, 1.0f),
                                                    new Color(0.305882352941176f, 0.670588235294118f, 0.772549019607843f, 1.0f),
                                                    new Color(0.670588235294118f, 0.43921568627451f, 0.780392156862745f, 1.0f),
                                                    new Color(0.913725490196078f, 0.556862745098039f, 0.227450980392157f, 1.0f)};
	public Color militaryWorkColor = new Color(0.223529411764706f, 0.380392156862745f, 0.509803921568627f, 1.0f);
	public Color businessWorkColor = new Color(0.525490196078431f, 0.701960784313725f, 0.356862745098039f, 1.0f);
	public Color militaryColor = new Color(0.274509803921569f, 0.396078431372549f, 0.180392156862745f, 1.0f);
	public Color businessColor = new Color(0.274509803921569f, 0.396078431372549f, 0.180392156862745f, 1.0f);
	public Color livingColor = new Color(0.274509803921569f, 0.396078431372549f, 0.180392156862745f, 1.0f);
	public Color invalideColor = Color.grey;
	public Color noWorkColor = new Color(0.803921568627451f, 0.388235294117647f, 0.345098039215686f, 1.0f);
	public Color dreamWorkColor = new Color(0.811764705882353f, 0.521568627450980f, 0.235294117647059f, 1.0f);
	public Color adventureColor = new Color(0.419607843137255f, 0.63921568627451f, 0.827450980392157f, 1.0f);
	public Color fireSailorColor = new Color(0.43921568627451f, 0.682352941176471f, 0.705882352941176f, 1.0f);
	public Color expelSailorColor = new Color(0.8f, 0.396078431372549f, 0.325490196078431f, 1.0f);
    public Color employSailorColor = Color.white;
    public Color warPrizeColorCoin = Color.white;
    public Color warPrizeColorExp = Color.white;
    public Color warPrizeColorRepute = Color.white;
    public Color warPrizeColorFame = Color.white;
    public Color sailorIllustratedColorPassed = new Color(0.24705882352941176f, 0.7215686274509804f, 0.3137254901960784f, 1);
    public Color sailorIllustratedColorLastPassed = new Color(1, 0.6666666666666666f, 0.18823529411764706f, 1);
    public Color listSelectedColor = new Color(0.415686274509804f, 0.894117647058824f, 0.894117647058824f, 1.0f);

	/// <summary>
	/// Registers this component as the shared instance. The error is only logged, so the later
	/// Awake wins.
	/// </summary>
	void Awake()
	{
		if (instance_) 
		{
			Debug.LogError("Constructor twice!!!");
		}
		instance_ = this;
	}

	static public ColorsFactory GetInstance() 
	{
		return instance_;
	}

	/// <summary>
	/// Ids are 1-based: id 1 gives nobilityColors[0] and id Length gives the last entry. Any id
	/// below 1 or above Length, such as 0 or Length+1, falls back to entry 0, so id 0 and id 1 give
	/// the same color. An empty array throws for every id.
	/// </summary>
	public Color GetNobilityColor(int id)
	{
		if(id < 1 || id > nobilityColors.Length)
		{
			return nobilityColors[0];
		}

		return nobilityColors[id - 1];
	}

    /// <summary>
    /// Only the value 99 selects allDreamWorkColor; every other value, including 0 or negatives,
    /// gives dreamWorkColor.
    /// </summary>
    public Color GetDreamWorkColor(int val)
    {
        if (val == 99)
        {
            return allDreamWorkColor;
        }

        return dreamWorkColor;
    }

	/// <summary>
	/// Same 1-based lookup as GetNobilityColor, with entry 0 as the fallback for out-of-range ids.
	/// </summary>
	public Color GetArmamentColor(int id)
	{
		if(id < 1 || id > armamentColors.Length)
		{
			return armamentColors[0];
		}
		
		return armamentColors[id - 1];
	}

	/// <summary>
	/// Zero-based, unlike the id lookups: type 0 and any type outside 0..Length-1 both return
	/// chatColors[0].
	/// </summary>
	public Color GetChatColor(int type)
	{
		if(type < 0 || type >= chatColors.Length)
		{
			return chatColors[0];
		}
		
		return chatColors[type];
	}

	/// <summary>
	/// Zero-based lookup with the same fallback to entry 0 as GetChatColor.
	/// </summary>
	public Color GetBudoSuccessBox(int type)
	{
		if(type < 0 || type >= budoSuccessBox.Length)
		{
			return budoSuccessBox[0];
		}
		
		return budoSuccessBox[type];
	}
}

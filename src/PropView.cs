/*
 * Shows eight battle stats, each as a localized label followed by a colon, a value text with an
 * optional prefix, and a count animation. Awake prepares the labels and blanks the values. Refresh
 * writes the numbers from a BattleInfo. AddCurrency starts each animation with the stat and a
 * per-thousand share of it.
 */
using UnityEngine;

public class PropView : MonoBehaviour 
{
	public LanguagePropTextPair hpLabel;
	public UILabel hpTxt;
	public CurrencyAnimEffect hpAnimEffect;

	public LanguagePropTextPair attackLabel;
	public UILabel attackTxt;
	public CurrencyAnimEffect attackAnimEffect;
	
	public LanguagePropTextPair armorLabel;
	public UILabel armorTxt;
	public CurrencyAnimEffect armorAnimEffect;
	
	public LanguagePropTextPair motionLabel;
	public UILabel motionTxt;
	public CurrencyAnimEffect motionAnimEffect;
	
	public LanguagePropTextPair hitLabel;
	public UILabel hitTxt;
	public CurrencyAnimEffect hitAnimEffect;

	public LanguagePropTextPair dodgeLabel;
	public UILabel dodgeTxt;
	public CurrencyAnimEffect dodgeAnimEffect;

	public LanguagePropTextPair critLabel;
	public UILabel critTxt;
	public CurrencyAnimEffect critAnimEffect;

	public LanguagePropTextPair tenacityLabel;
	public UILabel tenacityTxt;
	public CurrencyAnimEffect tenacityAnimEffect;

	/// <summary>
	/// Public, so it is set on the component before Awake. Left empty, the value texts show the
	/// bare number.
	/// </summary>
	public string prefix = string.Empty; 
	private string colon = ":";

	/// <summary>
	/// Appends the colon to every label and shows only the prefix in each value text until Refresh
	/// supplies the numbers. Subclasses can override it.
	/// </summary>
	public virtual void Awake()
	{
		this.hpLabel.AddStr( this.colon );
		this.attackLabel.AddStr( this.colon );
		this.armorLabel.AddStr( this.colon );
		this.motionLabel.AddStr( this.colon );
		this.hitLabel.AddStr( this.colon );
		this.dodgeLabel.AddStr( this.colon );
		this.critLabel.AddStr( this.colon );
		this.tenacityLabel.AddStr( this.colon );


		this.hpTxt.text = this.prefix;
		this.attackTxt.text = this.prefix;
		this.armorTxt.text = this.prefix;
		this.motionTxt.text = this.prefix;
		this.hitTxt.text = this.prefix;
		this.dodgeTxt.text = this.prefix;
		this.critTxt.text = this.prefix;
		this.tenacityTxt.text = this.prefix;


	}

	public virtual void Refresh( BattleInfo info )
	{
		// Prefix plus the stat, for each of the eight stats in the same order as the fields.
		this.hpTxt.text = this.prefix + info.hp_.ToString();
		this.attackTxt.text = this.prefix + info.attack_.ToString();
		this.armorTxt.text = this.prefix + info.armor_.ToString();
		this.motionTxt.text = this.prefix + info.motion_.ToString();
		this.hitTxt.text = this.prefix + info.hit_.ToString();
		this.dodgeTxt.text = this.prefix + info.dodge_.ToString();
		this.critTxt.text = this.prefix + info.critical_.ToString();
		this.tenacityTxt.text = this.prefix + info.tenacity_.ToString();


	}

	/// <summary>
	/// addRate is in thousandths: hp 2500 at rate 200 gives 2500 * 200 / 1000 = 500. Integer
	/// division truncates, so hit 7 at rate 150 gives 1.
	/// </summary>
	public void AddCurrency(BattleInfo info, int addRate)
	{
		this.hpAnimEffect.Play( info.hp_, info.hp_ * addRate / 1000 );  
		this.attackAnimEffect.Play( info.attack_, info.attack_ * addRate / 1000 );
		this.armorAnimEffect.Play( info.armor_, info.armor_ * addRate / 1000 );
		this.motionAnimEffect.Play( info.motion_, info.motion_ * addRate / 1000 );
		this.hitAnimEffect.Play( info.hit_, info.hit_ * addRate / 1000 );
		this.dodgeAnimEffect.Play( info.dodge_, info.dodge_ * addRate / 1000 );
		this.critAnimEffect.Play( info.critical_, info.critical_ * addRate / 1000 );
		this.tenacityAnimEffect.Play( info.tenacity_, info.tenacity_ * addRate / 1000 );

	}


}

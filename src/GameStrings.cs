/// <summary>
/// Holds fixed combat message text as arrays of composite format strings. {0} takes a name, and in
/// the heal, damage, crit and hit lines {1} takes an amount. The health-drop group and the three
/// enemy health groups hold three variants each, and some of those lines have no placeholder, so
/// any argument passed for them is ignored.
/// </summary>
public class GameStrings {

	public static string[] healString = new string[1] {"{0} is HEALED for {1} HP."};
	public static string[] resString = new string[1] {"{0} WAS RESSURECTED!"};
	public static string[] damageString = new string[1] {"The {0} does {1} DMG to the ENEMY"};
	public static string[] critString = new string[1] {"The {0} does {1} CRIT HIT DMG to the ENEMY."};
	public static string[] getHitString = new string[1] {"The {0} gets HIT for {1} HP."};

	public static string[] healthDrop = new string[3] 
	{	"THE {0} IS GETTING WOOZY...",
		"THE {0} IS FEELING THE PAIN.......", 
		"THE {0} IS NOT LOOKING GREAT...."	};

	public static string[] playerDead = new string[1] {"THE {0} IS DEAD."};

	public static string[] enemy50hp = new string[3] 
	{
		"The {0} is showing some fear...",
		"The {0} is beginning to feel the pain!",
		"It's the halway point! You're doing great!"
	};

	public static string[] enemy25hp = new string[3] 
	{
		"The {0} is moving back towards the portal!",
		"Don't slow down yet, the {0} is weakening",
		"You almost have them! Keep going!"
	};

	public static string[] enemy5hp = new string[3] 
	{
		"So close! Come on! Come on!",
		"The {0} is falling back, hit em hard!",
		"The fate of the world depends on these final blows!"
	};

}

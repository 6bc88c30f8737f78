/// <summary>
/// Names of the character objects, as the cart compares and saves them.
/// </summary>
public class GameObject_Names
{
	public const string MALE_CHARACTER = "male_character";
	public const string FEMALE_CHARACTER = "female_character";
}

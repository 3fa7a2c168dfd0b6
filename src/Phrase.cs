/// <summary>
/// Holds a phrase split on single spaces into words, plus its category; assigning the write-only
/// phrase property splits the new string again.
/// </summary>
public class Phrase
{
	private string[] phraseSplit;
	
	public Phrase()
	{
	}

	public Phrase(string phrase, string category)
	{
		this.phraseSplit = phrase.Split(" ".ToCharArray());
		this.category    = category;
	}

	public string[] GetPhraseSplit()
	{
		return phraseSplit;
	}

	public string phrase
	{
		set
		{
			phraseSplit = value.Split(" ".ToCharArray());
		}
	}

	public string category
	{
		get;
		set;
	}
}

/*
 * Checks which word sets WordSetGenerator offers for a sentence: blacklisted words and words over
 * the length limit are left out, and only sets that can be laid out are yielded, each confirmed
 * through LevelGenerator.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using LevelGeneration;
using Xunit;

// Which word sets a sentence offers for a level (WordSetGenerator).
public class WordSetGeneratorTests
{
	/// <summary>
	/// Passes maxSize in two argument positions and sorts each set's words, so assertions do not
	/// depend on word order.
	/// </summary>
	static List<List<string>> Sets(string sentence, int maxSize, int minWords, int maxWords)
	{
		return WordSetGenerator.GenerateSolvableWordSetsFromSentence(sentence, 2, maxSize, maxSize, minWords, maxWords, 10f, Stopwatch.StartNew(), -1)
			.Select(s => s.Select(w => w.ToString()).OrderBy(w => w).ToList()).ToList();
	}

	[Fact]
	public void BlackListedWordsAreLeftOut()
	{
		// "The" is dropped while heat, ate and tea stay, so the sentence's capitals and commas do
		// not block the other words.
		var sets = Sets("The heat, ate tea", 10, 2, 0);
		Assert.Contains(sets, s => s.SequenceEqual(new[] { "ate", "heat", "tea" }));
		Assert.DoesNotContain(sets, s => s.Contains("the"));
	}

	[Fact]
	public void WordsLongerThanTheLimitAreLeftOut()
	{
		// Eight-letter "elephant" fits a limit of 8 and is left out at 7.
		Assert.Contains(Sets("elephant tea", 8, 2, 0), s => s.Contains("elephant"));
		var sets = Sets("elephant tea ate", 7, 2, 0);
		Assert.NotEmpty(sets);
		Assert.DoesNotContain(sets, s => s.Contains("elephant"));
	}

	[Fact]
	public void OnlySolvableSetsAreYielded()
	{
		// The three words share only their first letter, which can join two of them but not three.
		var sets = Sets("cab cod cut", 10, 2, 3);
		// Three words give three possible pairs, and each pair can be joined at its shared first
		// letter.
		Assert.Equal(3, sets.Count);
		Assert.All(sets, s => Assert.Equal(2, s.Count));
		foreach (var s in sets)
		{
			Assem a = LevelGenerator.GenerateSolutionFromPhrase(string.Join(" ", s), 0, 2, 10, 10, 10f, 0, -1);
			LevelGeneratorTests.AssertLaidOut(a, s, 10, 10);
		}
	}
}

using System.Collections.Generic;
using System.Linq;
using LevelGeneration;
using Xunit;

// Job 17: a phrase laid out as a crossword by LevelGenerator.
public class LevelGeneratorTests
{
	// Reads the Assem's own grid (protected) through the copy constructor.
	class GridOf : Assem
	{
		public GridOf(Assem a) : base(a, false) { }
		public XYarray Cells { get { return atXY; } }
	}

	static Assem Layout(string phrase, int maxWidth, int maxHeight)
	{
		return LevelGenerator.GenerateSolutionFromPhrase(phrase, 0, 2, maxWidth, maxHeight, 10f, 0, -1);
	}

	// Every word placed with its letters on its cells, nothing runs on past a word's ends, a cell is
	// shared by at most two words and then marked as a crossing, all words joined, within the limit.
	internal static void AssertLaidOut(Assem a, IEnumerable<string> words, int maxWidth, int maxHeight)
	{
		Assert.NotNull(a);
		XYarray grid = new GridOf(a).Cells;
		List<Word> placed = a.WordsList();
		Assert.Equal(words.OrderBy(w => w), placed.Select(w => w.ToString()).OrderBy(w => w));
		var owners = new Dictionary<KeyValuePair<int, int>, List<Word>>();
		foreach (Word w in placed)
		{
			KeyValuePair<int, int> o = a.WordOrigin(w);
			int dx = a.WordIsVertical(w) ? 0 : 1, dy = 1 - dx, n = w.Length();
			Assert.Equal('\0', grid.CharAt(o.Key - dx, o.Value - dy));
			Assert.Equal('\0', grid.CharAt(o.Key + dx * n, o.Value + dy * n));
			for (int i = 0; i < n; i++)
			{
				var xy = new KeyValuePair<int, int>(o.Key + dx * i, o.Value + dy * i);
				Assert.Equal(w.LetterAt(i), grid.CharAt(xy.Key, xy.Value));
				if (!owners.ContainsKey(xy)) owners[xy] = new List<Word>();
				owners[xy].Add(w);
			}
		}
		Assert.Equal(owners.Count, grid.Count);
		var joined = new HashSet<Word> { placed[0] };
		for (bool grew = true; grew; )
		{
			grew = false;
			foreach (var cell in owners)
			{
				Assert.True(cell.Value.Count <= 2);
				Assert.Equal(cell.Value.Count == 2, grid.IntersectionAt(cell.Key.Key, cell.Key.Value));
				if (cell.Value.Count == 2 && joined.Contains(cell.Value[0]) != joined.Contains(cell.Value[1]))
				{
					joined.UnionWith(cell.Value);
					grew = true;
				}
			}
		}
		Assert.Equal(placed.Count, joined.Count);
		Assert.True(a.Width() <= maxWidth && a.Height() <= maxHeight, a.Width() + "x" + a.Height());
	}

	[Fact]
	public void PhraseIsLaidOutAsACrosswordWithinTheLimit()
	{
		// Unbounded, the smallest layout is 8 by 8; 7 by 9 asks for another one.
		Assem a = Layout("Read, the letters and cross every word!", 7, 9);
		AssertLaidOut(a, new[] { "read", "the", "letters", "and", "cross", "every", "word" }, 7, 9);
	}

	[Theory]
	[InlineData("cat dog", 0, 0)]          // no shared letter
	[InlineData("puzzle zebra", 4, 4)]     // crossing words, but never inside 4 by 4
	public void ImpossibleLayoutGivesNull(string phrase, int maxWidth, int maxHeight)
	{
		Assert.Null(Layout(phrase, maxWidth, maxHeight));
	}

	[Fact]
	public void TooWideLayoutIsTransposedToFitTheLimit()
	{
		Assem natural = Layout("crossword sun", 0, 0);
		Assert.True(natural.Width() == 9 && natural.Height() == 3);

		Assem a = Layout("crossword sun", 4, 10);
		AssertLaidOut(a, new[] { "crossword", "sun" }, 4, 10);
		Assert.True(a.WordIsVertical(a.WordsList().First(w => w.ToString() == "crossword")));
	}
}

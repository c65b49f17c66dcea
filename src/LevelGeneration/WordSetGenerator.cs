/*
 * Turns a sentence into groups of words that could share a puzzle layout, and provides a letter
 * grid for such layouts. The sentence is split on spaces and filtered by length, blacklist and
 * character range. Each pair of words that share a letter is linked, and the resulting graph is
 * split into connected components. Every connected subset of a component within the word-count
 * bounds is kept if LevelGenerator.GenerateSolutions yields at least one solution for it. Results
 * are streamed lazily with yield, and one stopwatch passed down every layer bounds the search
 * time. XYarray maps (x, y) cells to a letter and an intersection flag and tracks their bounding
 * box.
 */
using System;
using System.Collections.Generic;
using Debug = UnityEngine.Debug;

namespace LevelGeneration
{
  public static class WordSetGenerator
  {
    public const bool REJECT_UNICODE_FOR_IN_PLAY_WORDS = true;
    public const bool REJECT_ALL_UNICODE_PHRASES = true;
	  /// <summary>
	  /// Shared static debug level, overwritten by both public entry points; values of 0 or more
	  /// enable the summary logs in ShowSolvableWordSetsFromSentence.
	  /// </summary>
	  public static int DBG = 0;

    /// <summary>
    /// Drains the lazy generator until it runs out, the count cap is reached or the time limit
    /// passes, then logs what happened and sorts the results.
    /// </summary>
    public static void ShowSolvableWordSetsFromSentence(string sentence, int minWordLength, int maxSolutionWidth, 
                                              int maxSolutionHeight, int minWordsInSolution, int maxWordsInSolution, 
                                              int maxSolvablesToFind, float quitAfterSeconds, int debugLevel)
    {
		DBG = debugLevel;
		// The same stopwatch is handed to the generator, so this loop and the inner searches
		// measure one shared elapsed time.
		System.Diagnostics.Stopwatch stopwatch = System.Diagnostics.Stopwatch.StartNew();
		List<WordSet> solvables = new List<WordSet>();
		var enumerator = GenerateSolvableWordSetsFromSentence(sentence, minWordLength, maxSolutionWidth, 
                                                    maxSolutionHeight, minWordsInSolution, maxWordsInSolution, 
                                                    quitAfterSeconds, stopwatch, debugLevel).GetEnumerator();
		bool foundMax = false;
		bool foundExpired = false;
		// The flags are tested before MoveNext, so no more generation work starts once a limit has
		// been hit.
		while (!foundMax && !foundExpired && enumerator.MoveNext())
		{
			var solvable = enumerator.Current;
			solvables.Add(solvable);
			// A cap of 0 or less means unlimited; with a cap of 5, the loop ends right after the
			// fifth result is added.
			if (maxSolvablesToFind > 0 && solvables.Count >= maxSolvablesToFind)
				foundMax = true;
			if (quitAfterSeconds > 0 && stopwatch.ElapsedMilliseconds/1000f >= quitAfterSeconds)
				foundExpired = true;
		}
      if (foundMax && DBG >= 0)
        Debug.Log("***WARNING***  Reached maximum number of solvable WordSets (" + maxSolvablesToFind + ") to display.  " +
                        "All solvable WordSets may not be shown!");
      if (foundExpired && DBG >= 0)
        Debug.Log("***WARNING***  Reached maximum number of seconds (" + quitAfterSeconds + ") to search for solvable WordSets.  " +
                        "All solvable WordSets may not be shown!");
		stopwatch.Stop();
      if (DBG >= 0)
      {
        Debug.Log("Found " + solvables.Count + " solvable wordSets, in " + stopwatch.ElapsedMilliseconds/1000f + " sec.");
      }
      // Comparing y to x gives descending order, highest Quality first.
      solvables.Sort((x, y) => y.Quality().CompareTo(x.Quality()));
    }


    /// <summary>
    /// Lazy: nothing, not even the unicode check, runs until the caller's first MoveNext.
    /// </summary>
    public static IEnumerable<WordSet> GenerateSolvableWordSetsFromSentence(string sentence, int minWordLength, int maxSolutionWidth, 
	                                          int maxSolutionHeight, int minNumWords, int maxNumWords, float quitAfterSeconds, 
	                                          System.Diagnostics.Stopwatch stopwatch, int debugLevel = 0)
    {
		DBG = debugLevel;
		// Any character above code 126 in the sentence makes the whole sentence yield nothing.
		if (ContainsUnicodeCharacter(sentence))
			yield break;
		// Splits on single spaces only, dropping the empty entries that repeated spaces create;
		// punctuation stays attached here and is trimmed only for the length checks.
		string[] stringsArr = sentence.Split (new string [] { " " }, StringSplitOptions.RemoveEmptyEntries);
		List<WordNode> inputWords = new List<WordNode>();
		foreach (var inputString in stringsArr)
		{
			// The length cap is the larger grid dimension; when both are 0 the cap is 0, which
			// disables the upper bound.
			if (StringCouldBeAnInputWord (inputString, minWordLength, Math.Max(maxSolutionWidth, maxSolutionHeight)))
				inputWords.Add (new WordNode(inputString));
		}
		// Links must exist before components are built, because component discovery walks these
		// links.
		FindAllPossibleConnections(inputWords);
		List<WordSet> connectedComponents = FindAllConnectedComponents(inputWords, minNumWords);
		foreach (WordSet solvableWordSet in FindAllSolvableSubsetsOfComponents (connectedComponents, minWordLength, maxSolutionWidth, 
		                                             maxSolutionHeight, minNumWords, maxNumWords, quitAfterSeconds, stopwatch))
		{
			yield return solvableWordSet;
		}
    }

    // Will test that length of a word without ending punctuation is in bounds and not in the blacklist
    private static bool StringCouldBeAnInputWord(string inputString, int minWordLength, int maxWordLength)
    {
      if (ContainsUnicodeCharacter(inputString))
        return false;
      string[] nonPunctuated = Word.SeparatePunctuationFromEnds(inputString);
      string innerWord = nonPunctuated[1];
      // The blacklist lookup lowercases the word first.
      if (BlackList.blackList.Contains(innerWord.ToLower())) 
        return false;
      if (innerWord.Length < minWordLength)
        return false;
      // A maximum of 0 or less means no upper bound.
      if (maxWordLength > 0 && innerWord.Length > maxWordLength)
        return false;
      return true;
    }

    private static bool ContainsUnicodeCharacter(string input)
    {
      const int maxAnsiCode = 126;  // just use the regular keyboard characters for now
      foreach (char c in input)
      {
        // 126 is '~', the last printable ASCII character, so DEL and all accented or non-Latin
        // letters count as unicode here.
        if (c > maxAnsiCode)
          return true;
      }
      return false;
    }

    /// <summary>
    /// Components are exhausted one at a time, so all results from the first component come before
    /// any from the second.
    /// </summary>
    private static IEnumerable<WordSet> FindAllSolvableSubsetsOfComponents(List<WordSet> connectedComponents, 
                                          int minWordLength, int maxSolutionWidth, int maxSolutionHeight, 
                                          int minNumWords, int maxNumWords, float quitAfterSeconds, System.Diagnostics.Stopwatch stopwatch)
    {
      foreach (WordSet component in connectedComponents)
      {
        foreach (WordSet solvable in FindAllSolvableSubsets(component, minWordLength, maxSolutionWidth, 
                                      maxSolutionHeight, minNumWords, maxNumWords, quitAfterSeconds, stopwatch))  
          yield return solvable;
      }
    }

    private static IEnumerable<WordSet> FindAllSolvableSubsets(WordSet connectedComponent, int minWordLength, 
                                          int maxSolutionWidth, int maxSolutionHeight, int minNumWords, 
                                          int maxNumWords, float quitAfterSeconds, System.Diagnostics.Stopwatch stopwatch)
    {
      var connectedSubsets = connectedComponent.FindAllConnectedSubsets(minNumWords, maxNumWords);
      foreach (WordSet subset in connectedSubsets)
      {
        // The break ends only this component's subsets; the outer loop still calls
        // FindAllConnectedSubsets for each later component, and each of those then stops at this
        // same check.
        if (quitAfterSeconds > 0 && stopwatch.ElapsedMilliseconds/1000f >= quitAfterSeconds)
          break;
        if (TestForSolvability(subset, minWordLength, maxSolutionWidth,
                                      maxSolutionHeight, quitAfterSeconds, stopwatch))
          yield return subset;
      }
    }


    /// <summary>
    /// Compares each unordered pair exactly once.
    /// </summary>
    private static void FindAllPossibleConnections(List<WordNode> words)
    {
      WordNode[] nodes = words.ToArray();
      // With fewer than two words there is no pair to link.
      if (words.Count < 2)
        return;
      for (int i = 0; i < nodes.Length - 1; i++)
      {
        for (int j = i + 1; j < nodes.Length; j++)
        {
          FindIfConnected(nodes[i], nodes[j]);
        }
      }
    }

    /// <summary>
    /// Stops at the first shared letter, so a pair is linked at most once here, in both directions.
    /// For "cat" and "tap", 'c' matches nothing, then 'a' matches the 'a' of "tap". Letters are
    /// compared with ==, so no case folding happens here.
    /// </summary>
    private static void FindIfConnected(WordNode w, WordNode x)
    {
      char[] wLetters = w.GetLettersArray();
      char[] xLetters = x.GetLettersArray();
      for (int i = 0; i < wLetters.Length; i ++)
      {
        for (int j = 0; j < xLetters.Length; j ++)
        {
          if (wLetters[i] == xLetters[j])
          {
            w.AddConnection(x);
            x.AddConnection(w);
            return;
          }
        }
      }
    }

    /// <summary>
    /// Every node lands in exactly one component; previouslyAssigned stops a node from seeding a
    /// second copy of a component it already belongs to.
    /// </summary>
    private static List<WordSet> FindAllConnectedComponents(List<WordNode> words, int minNumWords)
    {
      List<WordSet> components = new List<WordSet>();
      HashSet<WordNode> previouslyAssigned = new HashSet<WordNode>();
      foreach (WordNode w in words)
      {
        if (!previouslyAssigned.Contains(w))
        {
          WordSet component = FindConnectedComponent(w);
          foreach (var node in component)
            previouslyAssigned.Add(node);
          // Nodes of too-small components are still marked assigned above, so they are not
          // revisited, only left out.
          if (component.Count >= minNumWords)
            components.Add(component);
        }
      }
      return components;
    }

    private static WordSet FindConnectedComponent(WordNode w)
    {
      WordSet component = new WordSet();
      AddWordNodeToConnectedComponent(w, component);
      return component;
    }

    /// <summary>
    /// Recursive depth-first walk; the Contains check stops cycles, and recursion depth can grow to
    /// the component size.
    /// </summary>
    private static void AddWordNodeToConnectedComponent(WordNode w, WordSet s)
    {
      s.Add(w);
      foreach (WordNode n in w.AllConnections())
      {
        if (!s.Contains(n))
          AddWordNodeToConnectedComponent(n, s);
      }
    }

    private static bool TestForSolvability(WordSet s, int minWordLength, int maxSolutionWidth, 
                                           int maxSolutionHeight, float quitAfterSeconds, System.Diagnostics.Stopwatch stopwatch)
    {
      var enumerator = LevelGenerator.GenerateSolutions(s.ToWordList(), minWordLength, maxSolutionWidth, maxSolutionHeight, 
                           quitAfterSeconds, 1, 0, stopwatch, -1).GetEnumerator();
      // Solvable means the solution sequence produces at least one item; only the first is
      // requested.
      return enumerator.MoveNext();
    }
  }

  /// <summary>
  /// Sparse grid: keys are (x, y) and values are (letter, isIntersection). Left and top bounds are
  /// inclusive, right and bottom are exclusive, and all start at 0, so the box always contains the
  /// origin. For example, SetCharAt(2, -1) on an empty grid gives left 0, right 3, top -1, bottom
  /// 1.
  /// </summary>
  public class XYarray : Dictionary<KeyValuePair<int, int>, KeyValuePair<char, bool>>  // (x, y): [char, isIntersection]
  {
    public int boundXleft = 0;
    public int boundXright = 0;
    public int boundYtop = 0;
    public int boundYbottom = 0;

    public XYarray() { }

    /// <summary>
    /// The base constructor copies orig's cells; the bounds become the union of both boxes, and
    /// mergeIn's cells overwrite orig's at shared coordinates, intersection flag included.
    /// </summary>
    public XYarray(XYarray orig, XYarray mergeIn = null) : base(orig)
    {
      boundXleft = orig.boundXleft;
      boundXright = orig.boundXright;
      boundYtop = orig.boundYtop;
      boundYbottom = orig.boundYbottom;
      if (mergeIn != null)
      {
        if (mergeIn.boundXleft < boundXleft)
          boundXleft = mergeIn.boundXleft;
        if (mergeIn.boundXright > boundXright)
          boundXright = mergeIn.boundXright;
        if (mergeIn.boundYtop < boundYtop)
          boundYtop = mergeIn.boundYtop;
        if (mergeIn.boundYbottom > boundYbottom)
          boundYbottom = mergeIn.boundYbottom;
        foreach (KeyValuePair<int, int> coord in mergeIn.Keys)
        {
          this[coord] = mergeIn[coord];
        }
      }
    }

    /// <summary>
    /// Rows run from top to bottom with '-' for empty cells and intersections in upper case. A
    /// newline goes between rows but not after the last. "cAt" in row 0 prints "Xleft=0 Ytop=0" and
    /// then "cAt".
    /// </summary>
    public override string ToString()
    {
      string ret = "Xleft=" + boundXleft + " Ytop=" + boundYtop + "\n";
      for (int y = boundYtop; y < boundYbottom; y ++)
      {
        for (int x = boundXleft; x < boundXright; x ++)
        {
          if (ContainsKey(new KeyValuePair<int, int> (x, y)))
          {
            KeyValuePair<char, bool> valuePair = this[new KeyValuePair<int, int> (x, y)];
            if (valuePair.Value)
              ret += valuePair.Key.ToString().ToUpper();
            else
              ret += valuePair.Key;
          }
          else
          {
            ret += "-"; 
          }
        }
        if (y < boundYbottom - 1)
          ret += "\n";
      }
      return ret;  
    }

    /// <summary>
    /// Returns '\0' for an empty cell.
    /// </summary>
    public char CharAt(int x, int y)
    {
      if (!ContainsKey(new KeyValuePair<int, int>(x, y)))
        return '\0';
      return this[new KeyValuePair<int, int>(x, y)].Key;
    }

    /// <summary>
    /// Returns false for an empty cell.
    /// </summary>
    public bool IntersectionAt(int x, int y)
    {
      if (!ContainsKey(new KeyValuePair<int, int>(x, y)))
        return false;
      return this[new KeyValuePair<int, int>(x, y)].Value;
    }

    /// <summary>
    /// Overwrites any existing cell and widens the bounds; right and bottom become coordinate + 1
    /// to stay exclusive.
    /// </summary>
    public void SetCharAt(int x, int y, char c, bool withIntersection = false)
    {
      KeyValuePair<int, int> xy = new KeyValuePair<int, int>(x, y);
      this[xy] = new KeyValuePair<char, bool>(c, withIntersection);
      if (x < boundXleft)
        boundXleft = x;
      if (x >= boundXright)
        boundXright = x + 1;
      if (y < boundYtop)
        boundYtop = y;
      if (y >= boundYbottom)
        boundYbottom = y + 1;
    }

    /// <summary>
    /// Keeps the existing letter and only sets the flag; throws LevelGenerationException when the
    /// cell is empty.
    /// </summary>
    public void SetIntersectionAt(int x, int y)
    {
        KeyValuePair<int, int> xy = new KeyValuePair<int, int>(x, y);
        KeyValuePair<char, bool> existingValue;
        if (!TryGetValue(xy, out existingValue))
            throw new LevelGenerationException("XYarray::SetIntersectionAt():  could not get existing value at key: (" + x + "," + y + ")");
        this[xy] = new KeyValuePair<char, bool>(existingValue.Key, true);
    }
    
    /// <summary>
    /// Swaps the two parts of every key, so (2, 0) becomes (0, 2). The staging dictionary is needed
    /// because rewriting this dictionary while enumerating it would throw.
    /// </summary>
    public void Transpose()
    {
      Dictionary<KeyValuePair<int, int>, KeyValuePair<char, bool>> transposed = new Dictionary<KeyValuePair<int, int>, KeyValuePair<char, bool>>();
      foreach (KeyValuePair<KeyValuePair<int, int>, KeyValuePair<char, bool>> kvPair in this)
      {
        int y = kvPair.Key.Key;
        int x = kvPair.Key.Value;
        KeyValuePair<int, int> transposedKey = new KeyValuePair<int, int> (x, y);
        transposed[transposedKey] = kvPair.Value;
      }
      this.Clear();
      foreach (var kvTransposedPair in transposed)
      {
        this[kvTransposedPair.Key] = kvTransposedPair.Value;
      }
      // transpose boundaries
      int ytop = this.boundYtop;
      int ybottom = this.boundYbottom;
      int xleft = this.boundXleft;
      int xright = this.boundXright;
      this.boundXleft = ytop;
      this.boundXright = ybottom;
      this.boundYtop = xleft;
      this.boundYbottom = xright;
    }
  }
}

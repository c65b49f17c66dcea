/*
 * Models puzzle words and their links. Word splits a string into leading punctuation, a lowercased
 * core and trailing punctuation; WordNode adds a set of links to other nodes; WordSet is a set of
 * nodes. WordSet checks whether its members form one linked group with a depth-first walk limited
 * to members. It also lazily enumerates subsets from the largest size down, keeps the connected
 * ones, and scores itself once from word lengths and possible intersections.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LevelGeneration
{
	public class Word {

		protected char[] lettersArray;
		protected string leadingPunctuation = String.Empty;
		protected string trailingPunctuation = String.Empty;
		
		/// <summary>
		/// Only the core letters are stored, lowercased, and end punctuation is kept apart, so
		/// ToString gives the bare lowercase word.
		/// </summary>
		public Word(string letters) {
			string[] parts = SeparatePunctuationFromEnds(letters);
			leadingPunctuation = parts[0];
			trailingPunctuation = parts[2];
			lettersArray = parts[1].ToLower().ToCharArray();
		}

		/// <summary>
		/// Returns [leading, core, trailing], where the core runs from the first to the last letter
		/// or digit and keeps any punctuation between them. Examples: "(Hello!)" gives "(",
		/// "Hello", "!)"; "don't" keeps its apostrophe in the core; "--" gives "--" and two empty
		/// strings.
		/// </summary>
		public static string[] SeparatePunctuationFromEnds(string s)
		{
			string[] wordParts = new string[3];
			
			var firstAlpha = System.Text.RegularExpressions.Regex.Match(s, @"[\p{L}\p{N}]");
			if (!firstAlpha.Success)
			{
				wordParts[0] = s.Substring(0);
				wordParts[1] = String.Empty;
				wordParts[2] = String.Empty;
				return wordParts;
			}

			var lastAlpha = System.Text.RegularExpressions.Regex.Match(s, @"[\p{L}\p{N}]", System.Text.RegularExpressions.RegexOptions.RightToLeft);
			if (!lastAlpha.Success)
			{ UnityEngine.Debug.Log("Word(): \"" + s + "\"" + "Somehow firstAlpha Match is success (" + firstAlpha.Index + "), but lastAlpha Match is not"); throw new LevelGenerationException("Word(): \"" + s + "\"" + "Somehow firstAlpha Match is success (" + firstAlpha.Index + "), but lastAlpha Match is not"); }
			
			wordParts[0] = s.Substring(0, firstAlpha.Index);
			wordParts[1] = s.Substring(firstAlpha.Index, lastAlpha.Index + 1 - firstAlpha.Index);
			wordParts[2] = s.Substring(lastAlpha.Index + 1);
			
			return wordParts;
		}
		
		
		public override string ToString()
		{
			return new string(lettersArray);
		}	

		public string ToStringWithAllPunctuation()
		{
			return (leadingPunctuation + this + trailingPunctuation);
		}
	
		
		public char LetterAt(int pos)
		{
			return lettersArray[pos];
		}
			
		public int Length()
		{
			return lettersArray.Length;
		}
		
		public List<char> GetLetters()
		{
			return new List<char>(lettersArray);
		}
		
		/// <summary>
		/// Returns the stored array itself, unlike GetLetters, which copies it; writing to this
		/// array changes the word.
		/// </summary>
		public char[] GetLettersArray()
		{
			return lettersArray;
		}



	}
	
		//wordNode is a word
	public class WordNode : Word {
		
		/// <summary>
		/// Links go one way: AddConnection records the link only on this node, duplicates are
		/// ignored, and AllConnections returns the live set.
		/// </summary>
		protected HashSet<WordNode> connections;
			
		public WordNode(string letters) : base(letters) {
			connections = new HashSet<WordNode>();
		}
		
		public void AddConnection(WordNode w) {
			connections.Add(w);
		}
		
		public HashSet<WordNode> AllConnections() {
			return connections;
		}
	}
		
	public class WordSet : HashSet<WordNode> {
			
		protected bool isSolvable;
		protected int numSolutions;

		protected float quality;
		protected bool qualityComputed = false;
		protected float difficulty;
			
		
		public WordSet() {
		}
		
		public WordSet(WordNode w) {
			Add(w);
		}
		
		public override string ToString() {
		
			List<string> nodeStrings = new List<string>();
			foreach (WordNode w in this) { nodeStrings.Add(w.ToString()); }
			var returnStr = string.Join(",", nodeStrings.ToArray());
			return returnStr;
				
		}
		
		public WordNode[] ToArray() {
			return new List<WordNode>(this).ToArray();
		}
		
		public List<Word> ToWordList()
		{
			return new List<Word>(this.ToArray());
		}
		
			
		/// <summary>
		/// An empty set counts as unconnected and a single node as connected. Otherwise a walk from
		/// an arbitrary member follows stored links, skips nodes outside this set, and succeeds
		/// when it reaches every member.
		/// </summary>
		public bool IsConnected() {
			
			if (Count <= 0) { return false; }
			if (Count == 1) { return true; }
				
			WordNode someWordNode = null;
			foreach (WordNode w in this) {
				someWordNode = w;
				break;
			}
				
			WordSet connectionsFromA = new WordSet();
			BuildConnections(connectionsFromA, someWordNode);
	
			return connectionsFromA.Count == Count;

		}
			
		protected void BuildConnections(WordSet s, WordNode w) {
				
			s.Add(w);
			
			foreach (WordNode connection in w.AllConnections()) {
				if (Contains(connection)) {
					if (!s.Contains(connection)) {
						BuildConnections(s, connection);
					}
				}
			}
				
		}
			
		/// <summary>
		/// Lazily yields the connected subsets, largest first; a maxNumWords of 0 or less means
		/// sizes up to the whole set.
		/// </summary>
		public IEnumerable<WordSet> FindAllConnectedSubsets(int minNumWords, int maxNumWords)
		{
			foreach (WordSet subSet in FindAllSubsets(minNumWords, maxNumWords))
	        {
				if (subSet.IsConnected())
	            {
					yield return subSet;
				}
			}
		}
				
			
		protected IEnumerable<WordSet> FindAllSubsets(int minNumWords, int maxNumWords)
		{
			
			int maxNwords = maxNumWords;
			if (maxNumWords <= 0)
			{
				maxNwords = this.Count;
			}
			
			for(int chooseNwords = maxNwords; chooseNwords >= minNumWords; chooseNwords--)
			{
				foreach (WordSet subSet in FindAllSubsets(chooseNwords))
	            {
						yield return subSet;
					
				}
			}
			
		}

		protected IEnumerable<WordSet> FindAllSubsets(int sizeOfSubset) {
			
	        WordNode[] wordsInThisSet = this.ToArray();
	        foreach (WordSet subSet in FindAllSubsets( wordsInThisSet, sizeOfSubset, 0))
	        {
	            yield return subSet;
	        }
		}

		/// <summary>
		/// Yields each combination of sizeOfSubset nodes taken from startIdx onward, in index
		/// order; i stops where too few nodes remain. Example: 4 nodes with size 2 let i run from 0
		/// to 2, giving 6 pairs. Each yielded set is new, built from a fresh singleton with earlier
		/// nodes added on the way back up.
		/// </summary>
		protected IEnumerable<WordSet> FindAllSubsets(WordNode[] wordsInSet, int sizeOfSubset, int startIdx)
		{
			for(int i = startIdx; i < (wordsInSet.Length - sizeOfSubset + 1); i++)
	        {
	            if (sizeOfSubset == 1)
	                yield return new WordSet(wordsInSet[i]);
	            else
	                foreach (WordSet subSet in FindAllSubsets(wordsInSet, sizeOfSubset - 1, i + 1))
	                {
	                    subSet.Add(wordsInSet[i]);
	                    yield return subSet;
				
					}
			}
		}




		/// <summary>
		/// Scores the set once: the total length of words not in BoringList.boringList, plus the
		/// count of possible intersections among all words, boring ones included. Example: "house"
		/// with a boring "the" gives 5 plus the intersection count. The result is cached, so later
		/// changes to the set don't alter it.
		/// </summary>
		public float Quality() {
			
			if (qualityComputed) { return quality; }

			List<Word> allWordsWorthyOfIntersections = new List<Word>();
			float r = 0;

			foreach (Word w in this) {
				string wordStr = w.ToString();
				if (!BoringList.boringList.Contains(wordStr)) { r += wordStr.Length; } //punish boring words
				allWordsWorthyOfIntersections.Add(w);
			}

			var possIntersetions = LevelGenerator.FindAllPossibleIntersections(allWordsWorthyOfIntersections);

			float n_possInterseptions = possIntersetions.Count;
			quality = r + n_possInterseptions;
			qualityComputed = true;

			return quality;
				
		}
			
			
		}
	
}

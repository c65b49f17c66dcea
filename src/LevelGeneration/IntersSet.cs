/*
 * Keeps a collection of word-pair intersections indexed two ways: a per-word list of every Inter
 * that touches that word, and one set of all Inters, with Add and Remove updating both together.
 * Queries read the per-word lists to find intersections for given words, letter positions or pairs
 * of words. The removal methods first gather their matches and then remove them, so no list is
 * changed while it is being enumerated. A word's key exists only while its list is non-empty, and
 * HasWord and GetWords rely on that.
 */
using System;
using System.Collections.Generic;


namespace LevelGeneration {


public class IntersSet {
	/// <summary>
	/// Each Inter appears in the lists of both its first and its second word.
	/// </summary>
	protected Dictionary<Word,List<Inter>> intersectionsByWord;
	protected HashSet<Inter> allIntersSet;

	public IntersSet() {
		intersectionsByWord = new Dictionary<Word, List<Inter>>();
		allIntersSet = new HashSet<Inter>();
	}
	/// <summary>
	/// Each list and the set are copied, so a later Add or Remove on one IntersSet leaves the
	/// other's structure alone, but the Inter objects are shared with orig; a null orig gives an
	/// empty set.
	/// </summary>
	public IntersSet(IntersSet orig) {
		intersectionsByWord = new Dictionary<Word, List<Inter>>();
		if (orig == null) {
			allIntersSet = new HashSet<Inter>();
		} else {
			foreach (Word w in orig.intersectionsByWord.Keys) {
				intersectionsByWord[w] = new List<Inter>(orig.intersectionsByWord[w]);
			}
			allIntersSet = new HashSet<Inter>(orig.allIntersSet);
		}
	}

	public override string ToString() {
		List<string> sWords = new List<string>();
		foreach (Word w in intersectionsByWord.Keys) {
			List<string> sInters = new List<string>();
			foreach (Inter i in intersectionsByWord[w]) {
				sInters.Add(i.ToString());
			}
			sWords.Add (w.ToString() + "--> {" + String.Join (",  ", sInters.ToArray ()) + "}");
		}
		return String.Join (";  ", sWords.ToArray ());
	}

	/// <summary>
	/// Counts distinct Inters in the set, not list entries, so an Inter added twice counts once.
	/// </summary>
	public int Count {
		get {
			return allIntersSet.Count;
		}
	}

	public HashSet<Word> GetWords() {
		return new HashSet<Word>(intersectionsByWord.Keys);
	}
	public List<Word> GetWordsList() {
		return new List<Word>(intersectionsByWord.Keys);
	}

	public bool HasWord(Word word) {
		return intersectionsByWord.ContainsKey (word);
	}
	/// <summary>
	/// Throws KeyNotFoundException for a word with no intersections; check HasWord first.
	/// </summary>
	public List<Inter> GetIntersectionsForWord(Word word) {
		return intersectionsByWord [word];
	}
	/// <summary>
	/// Returns the internal set itself, so changes made by the caller alter this IntersSet.
	/// </summary>
	public HashSet<Inter> GetAllIntersections() {
		return allIntersSet;
	}
	public List<Inter> GetAllIntersectionsList() {
		return new List<Inter>(allIntersSet);
	}
	/// <summary>
	/// An Inter joining two words that are both in words is added once for each of them, so the
	/// result can hold duplicates.
	/// </summary>
	public List<Inter> GetAllIntersectionsWithWords(HashSet<Word> words) {
		List<Inter> allIntersWithWords = new List<Inter>();
		foreach (Word word in words) {
			if (intersectionsByWord.ContainsKey(word)) {
				allIntersWithWords.AddRange(GetIntersectionsForWord(word));
			}
		}
		return allIntersWithWords;
	}

	/// <summary>
	/// Adding an Inter that is already present appends it to both lists again, while the set still
	/// holds one copy.
	/// </summary>
	public void Add(Inter inter) {
		Word wordA = inter.GetFirstWord ();
		Word wordB = inter.GetSecondWord ();
		
		if (!intersectionsByWord.ContainsKey (wordA)) {
			intersectionsByWord [wordA] = new List<Inter> ();
		}
		intersectionsByWord [wordA].Add (inter);
		
		if (!intersectionsByWord.ContainsKey (wordB)) {
			intersectionsByWord [wordB] = new List<Inter> ();
		}
		intersectionsByWord [wordB].Add (inter);

		allIntersSet.Add (inter);
	}
	public void Add(List<Inter> inters) {
		foreach (Inter i in inters) {
			Add (i);
		}
	}
	protected void Remove(Inter inter) {
		Word wordA = inter.GetFirstWord();
		Word wordB = inter.GetSecondWord ();

		if (intersectionsByWord.ContainsKey(wordA)) {
			intersectionsByWord[wordA].Remove(inter);
			if (intersectionsByWord[wordA].Count == 0) {
				intersectionsByWord.Remove(wordA); // so as to continue to avoid a possible 'no inters' failure
			}
		}
		if (intersectionsByWord.ContainsKey(wordB)) {
			intersectionsByWord[wordB].Remove(inter);
			if (intersectionsByWord[wordB].Count == 0) {
				intersectionsByWord.Remove(wordB); // so as to continue to avoid a possible 'no inters' failure
			}
		}

		allIntersSet.Remove (inter);
	}
	/// <summary>
	/// Matches are collected first because Remove changes intersectionsByWord[word] and may drop
	/// that key, which would break the enumeration.
	/// </summary>
	public void RemoveIntersBetweenWords(Word word, HashSet<Word> otherWords) {
		if (!intersectionsByWord.ContainsKey(word)) {
			return;  // nothing to do
		}
		List<Inter> removeTheseInters = new List<Inter>();
		foreach (Inter inter in intersectionsByWord[word]) {
			Word otherWord = inter.OtherWord(word);
			if (otherWords.Contains(otherWord)) {
				removeTheseInters.Add(inter);
			}
		}
		foreach (Inter inter in removeTheseInters) {
			Remove(inter);
		}
	}
	public void RemoveIntersBetweenWords(Word word, Word otherWord) {
		HashSet<Word> otherWords = new HashSet<Word>();
		otherWords.Add(otherWord);
		RemoveIntersBetweenWords(word, otherWords);
	}
	/// <summary>
	/// Removes every intersection that uses the letter at pos of word, whichever side of the Inter
	/// the word is on.
	/// </summary>
	public void RemoveAllIntersOf(Word word, int pos) {
		if (!intersectionsByWord.ContainsKey(word)) {
			return;  // nothing to do
		}
		List<Inter> removeTheseInters = new List<Inter>();
		foreach (Inter inter in intersectionsByWord[word]) {
			if (inter.MyLetterPosition(word) == pos) {
				removeTheseInters.Add(inter);
			}
		}
		foreach (Inter inter in removeTheseInters) {
			Remove(inter);
		}
	}
	/// <summary>
	/// The probe Inter is used only for EquivalentTo; the stored instance is returned, searching
	/// wordI's list and then wordJ's, or null when neither holds a match.
	/// </summary>
	public Inter Get(Word wordI, int posI, Word wordJ, int posJ) {
		Inter newInter = new Inter(wordI, posI, wordJ, posJ);
		
		if (intersectionsByWord.ContainsKey(wordI)) {
			foreach (Inter inter in intersectionsByWord[wordI]) {
				if (inter.EquivalentTo(newInter)) {
					return inter;
				}
			}
		}
		if (intersectionsByWord.ContainsKey(wordJ)) {
			foreach (Inter inter in intersectionsByWord[wordJ]) {
				if (inter.EquivalentTo(newInter)) {
					return inter;
				}
			}
		}
		return null;  // no match!
	}

	/// <summary>
	/// The position is tested against the word's own letter, whichever side of the inter it is.
	/// </summary>
	public List<Inter> AllIntersectionsDependentOn(Word word, int pos) {
		List<Inter> dependentInters = new List<Inter> ();
		
		if (intersectionsByWord.ContainsKey (word)) {
			foreach (Inter inter in intersectionsByWord[word]) {
				if ((inter.GetFirstWord() == word && inter.MyLetterPosition(word) == pos) ||
				    (inter.GetSecondWord() == word && inter.MyLetterPosition(word) == pos)) {
					dependentInters.Add (inter);
				}
			}
		}
		return dependentInters;
	}

	/// <summary>
	/// Picks the word with the shortest list, keeping the first one met in dictionary order on
	/// ties, and swaps each of its Inters so that word comes first. The returned list is the
	/// internal one, and the swaps change Inter objects that are also reached through the other
	/// word's list and the set. An empty set returns a new empty list.
	/// </summary>
	public List<Inter> GetFewestWordsIntersections() {
		// NOTE:  This does not provide any consideration to which word has the fewest unique intersections!
		Word wordWithFewest = null;
		int minInters = 0;
		foreach (KeyValuePair<Word,List<Inter>> entry in intersectionsByWord) {
			Word w = entry.Key;
			List<Inter> inters = entry.Value;
			if (wordWithFewest == null || inters.Count < minInters) {
				wordWithFewest = w;
				minInters = inters.Count;
			}
		}
		if (wordWithFewest == null) {
			return new List<Inter>();
		}
		List<Inter> fewestInters = intersectionsByWord[wordWithFewest];
		foreach (Inter inter in fewestInters) {
			if (inter.GetFirstWord() != wordWithFewest) {
				inter.Swap();
			}
		}
		return fewestInters;
	}
}


}  // end namespace LevelGeneration

/*
 * Records where two words cross: the letter index posA in wordA meets index posB in wordB. The
 * pair has no fixed order. Is and EquivalentTo match either order, and the lookup methods return
 * the other side for the word that is given.
 */
using System;

namespace LevelGeneration {
	public class Inter {
		protected Word wordA, wordB; protected int posA, posB;
		public Inter(Word wordA, int posA, Word wordB, int posB) {
			this.wordA = wordA; this.posA = posA; this.wordB = wordB; this.posB = posB;
		}

		public override string ToString() {
			return "" + wordA + ":" + posA + "+" + wordB + ":" + posB;
		}

		public Word GetFirstWord() { return wordA; }
		public int GetFirstLetterPosition() { return posA; }
		public Word GetSecondWord() { return wordB; }
		public int GetSecondLetterPosition() { return posB; }

		/// <summary>
		/// Matches by word text, so separate Word objects with the same spelling count as equal.
		/// </summary>
		public bool Is(String stringA, int posA, String stringB, int posB) {
			if(wordA.ToString().Equals(stringA) && this.posA == posA && wordB.ToString().Equals(stringB) && this.posB == posB) return true;
			if(wordA.ToString().Equals(stringB) && this.posA == posB && wordB.ToString().Equals(stringA) && this.posB == posA) return true;
			return false;
		}

		/// <summary>
		/// Matches by reference, so only the same Word objects count.
		/// </summary>
		public bool EquivalentTo(Inter other) {
			if(wordA == other.wordA && posA == other.posA && wordB == other.wordB && posB == other.posB) return true;
			if(wordA == other.wordB && posA == other.posB && wordB == other.wordA && posB == other.posA) return true;
			return false;
		}

		/// <summary>
		/// Returns -1 when the word is neither side of this intersection.
		/// </summary>
		public int MyLetterPosition(Word word) {
			if(word == wordA) return posA;
			if(word == wordB) return posB;
			return -1;
		}

		public Word OtherWord(Word word) {
			if(word == wordA) return wordB;
			if(word == wordB) return wordA;
			return null;
		}

		public int OtherLetterPosition(Word word) {
			if(word == wordA) return posB;
			if(word == wordB) return posA;
			return -1;
		}

		public void Swap() {
			Word w = wordA;
			int p = posA;
			wordA = wordB;
			posA = posB;
			wordB = w;
			posB = p;
		}
	}
}

/*
 * Searches for layouts of a word list in which words cross at shared letters, like a crossword.
 * Words shorter than the minimum are dropped, and every letter match between each pair of words
 * becomes a candidate Inter. A depth-first recursion then adds Inters one at a time to an Assem,
 * yields solutions lazily, and records failures so that later branches repeating a solution or
 * containing a known failure are skipped. GenerateSolutionFromWords drains that sequence, sorts
 * the results by footprint and returns the one at the requested index. The static counters, the
 * abort flag and DBG are shared by every call and are reset or overwritten when each search
 * starts.
 */
using System;
using System.Collections;
using System.Collections.Generic;


namespace LevelGeneration {


public static class LevelGenerator {
	/// <summary>
	/// Debug level read by every method here: below 0 silences logging, 0 logs summaries and
	/// warnings, 1 adds counters, and 2 traces each step.
	/// </summary>
	public static int DBG = 0;
	
	
	
	/// <summary>
	/// Splits on spaces and drops empty entries, so "a  b" gives two words; minSolutionsToFind is
	/// passed as 0, which lets the time limit stop the search even before any solution is found.
	/// </summary>
	public static Assem GenerateSolutionFromPhrase(string phrase, int showIndex, int minWordLength, int maxSolutionWidth, int maxSolutionHeight, float quitAfterSeconds, int quitAfterSolutions, int debugLevel) {
		string[] ss = phrase.Split (new char[] {' '}, StringSplitOptions.RemoveEmptyEntries);
		WordSet wordSet = new WordSet();
		foreach (string s in ss) {
			wordSet.Add(new WordNode(s));
		}
		return GenerateSolutionFromWords(wordSet, showIndex, minWordLength, maxSolutionWidth, maxSolutionHeight, quitAfterSeconds, quitAfterSolutions, 0, debugLevel);
	}
	
	public static Assem GenerateSolutionFromWords(WordSet wordSet, int solutionIndex, int minWordLength, int maxSolutionWidth, int maxSolutionHeight, float quitAfterSeconds, int quitAfterSolutions = 0, int minSolutionsToFind = 1, int debugLevel = 0) {
		DBG = debugLevel;
		
		System.Diagnostics.Stopwatch stopwatch = System.Diagnostics.Stopwatch.StartNew ();

			List<Assem> solutions = new List<Assem>();
			
			List<Word> words = wordSet.ToWordList ();
			// Enumerating to the end runs the whole search, so the counters and
			// solutionSearchAborted read below are final only after this loop.
			foreach (Assem s in GenerateSolutions(words, minWordLength, maxSolutionWidth, maxSolutionHeight, quitAfterSeconds, quitAfterSolutions, minSolutionsToFind, stopwatch, debugLevel)) {
				solutions.Add (s);
			}
			
			// An abort is attributed to the solution cap when that cap was reached, and otherwise
			// to the time limit.
			if (DBG >= 0 && solutionSearchAborted) {
				if (quitAfterSolutions > 0 && solutions.Count >= quitAfterSolutions) {
					UnityEngine.Debug.Log("***WARNING***:  Reached max number of solutions (" + quitAfterSolutions + ")!  The optimal solution may not have been found!");
				} else {
					UnityEngine.Debug.Log("***WARNING***:  Reached max number of compute seconds (" + stopwatch.ElapsedMilliseconds / 1000f + ")!  The optimal (or any) solution may not have been found!");
				}
			}
			
			// Sorted by ascending footprint, so index 0 is the smallest layout found.
			solutions.Sort((Assem x, Assem y) => {
				return x.FootprintSize().CompareTo(y.FootprintSize());
			});
					
			if (DBG >= 1) {
				UnityEngine.Debug.Log("Main loop " + loopCounter + " times, checked " + assemCounter + " assemblies, found " + endpointCounter + " endpoints.");
			}
			if (DBG >= 1) {
				UnityEngine.Debug.Log("repeatFailures: " + repeatFailures + ",  repeatSolutionsA: " + repeatSolutionsA + ",  repeatSolutionsB: " + repeatSolutionsB);
			}
			
			stopwatch.Stop ();
			if (DBG >= 0) {
				List<string> sWordList = new List<string>();
				foreach (Word w in words) {
					sWordList.Add (w.ToString ());
				}
				UnityEngine.Debug.Log("Found " + solutions.Count + " solutions for \"" + String.Join (",", sWordList.ToArray ()) + "\"" + ((maxSolutionWidth > 0 || maxSolutionHeight > 0) ? ", within" + (maxSolutionWidth > 0 ? " maximum Width=" + (maxSolutionWidth) : String.Empty) + ((maxSolutionWidth > 0) && (maxSolutionHeight > 0) ? " and" : String.Empty) + (maxSolutionHeight > 0 ? " maximum Height=" + maxSolutionHeight : String.Empty) : String.Empty) + ", in " + stopwatch.ElapsedMilliseconds / 1000f + " sec.");
			}
			
			// A negative or too-large index returns null, as does a search that found no
			// solutions.
			if (solutionIndex >= 0 && solutions.Count > solutionIndex) {
				return solutions[solutionIndex];
			}
		
		return null;
	}
	
	private static ulong loopCounter = 0;
	private static ulong assemCounter = 0;
	private static ulong endpointCounter = 0;
	private static ulong repeatFailures = 0;
	private static ulong repeatSolutionsA = 0;
	private static ulong repeatSolutionsB = 0;
	/// <summary>
	/// Set by FindEndpointsFrom when a limit cuts the search short, and cleared at the start of
	/// each search.
	/// </summary>
	private static bool solutionSearchAborted = false;
	
	/// <summary>
	/// Because this is an iterator, setting DBG and filtering words happen only when enumeration
	/// begins, not at the call.
	/// </summary>
	public static IEnumerable<Assem> GenerateSolutions(List<Word> words, int minWordLength, int maxSolutionWidth, int maxSolutionHeight, float quitAfterSeconds, int quitAfterSolutions, int minSolutionsToFind, System.Diagnostics.Stopwatch stopwatch, int debugLevel)
	{
		DBG = debugLevel;
		
		List<Word> wordsCheckedForLength = new List<Word>();
		foreach (Word word in words) {
			if (word.Length () >= minWordLength) {
				wordsCheckedForLength.Add (word);
			}
		}
		
		foreach (Assem s in GenerateSolutionsFromInput(wordsCheckedForLength, maxSolutionWidth, maxSolutionHeight, stopwatch, quitAfterSeconds, quitAfterSolutions, minSolutionsToFind)) {
			yield return s;
		}
	}
	
	/// <summary>
	/// For n words, n(n-1)/2 pairs are scanned. A single word gets no pairs, so the check below
	/// returns an empty set, as it does whenever any word shares no letter with any other word.
	/// </summary>
	public static IntersSet FindAllPossibleIntersections(List<Word> words) {
		Word[] wordsArray = words.ToArray();
		IntersSet inters = new IntersSet();
		List<Inter> interByTwoWords = new List<Inter>();
		
		if (words.Count < 1) {
			return inters;
		}
		for (int i=0; i<wordsArray.Length-1; i++) {
			for (int j=i+1; j<wordsArray.Length; j++) {
				interByTwoWords = FindAllPossibleIntersectionsBetweenWords(wordsArray[i], wordsArray[j]);
				inters.Add (interByTwoWords);
			}
		}
		
		// make sure that all words from input can intersect at least once
		for (int i=0; i<wordsArray.Length; i++) {
			if (!inters.HasWord(wordsArray[i])) {
				if (DBG >= 0) {
					UnityEngine.Debug.Log("Word " + wordsArray[i] + " has no possible intersections with other words.");
				}
				return new IntersSet();
			}
		}
		
		return inters;
	}
	/// <summary>
	/// Every pair of equal letters gives one Inter, with each word's letter index: "cat" and "act"
	/// give (cat,0,act,1), (cat,1,act,0) and (cat,2,act,2); repeated letters multiply, so "aa" and
	/// "a" give two.
	/// </summary>
	private static List<Inter> FindAllPossibleIntersectionsBetweenWords(Word w, Word x) {
		List<Inter> inters = new List<Inter>();
		char[] wLetters = w.GetLettersArray();
		char[] xLetters = x.GetLettersArray();
		
		for (int i=0; i<wLetters.Length; i++) {
			for (int j=0; j<xLetters.Length; j++) {
				if (wLetters[i] == xLetters[j]) {
					inters.Add(new Inter(w, i, x, j));
				}
			}
		}
		return inters;
	}
	private static IEnumerable<Assem> GenerateSolutionsFromInput(List<Word> allInputWords, int maxSolutionWidth, int maxSolutionHeight, System.Diagnostics.Stopwatch stopwatch, float quitAfterSeconds, int quitAfterSolutions, int minSolutionsToFind)
	{
		// Lets a search whose stopwatch is already past the limit end before any intersections are
		// computed.
		if (quitAfterSeconds > 0 && stopwatch.ElapsedMilliseconds / 1000f >= quitAfterSeconds) {
			yield break;  // no more solutions
		}

		IntersSet allPossibleIntersections = FindAllPossibleIntersections (allInputWords);
		if (DBG >= 1) {
			UnityEngine.Debug.Log("Input has: " + allInputWords.Count + " words, and " + allPossibleIntersections.Count + " intersections");
		}
		if (DBG >= 2) {
			UnityEngine.Debug.Log ("GenerateSolutionsFromInput() beginning with intersections:  " + (allPossibleIntersections).ToString ());
		}
		
		// Begin a recursive depth-first search to find endpoints (solutions)....
		loopCounter = 0;
		endpointCounter = 0;
		assemCounter = 0;
		repeatSolutionsA = 0;
		repeatSolutionsB = 0;
		repeatFailures = 0;
		// The starting Assem holds all candidate intersections, and the two empty lists passed
		// below become the solution and failure records shared by the whole recursion.
		var startingAssem = new Assem (allPossibleIntersections, allInputWords, maxSolutionWidth, maxSolutionHeight);
		solutionSearchAborted = false;
		foreach (Assem s in FindEndpointsFrom(startingAssem, new List<Assem>(), new List<Assem>(), maxSolutionWidth, maxSolutionHeight, stopwatch, quitAfterSeconds, quitAfterSolutions, minSolutionsToFind)) {
			
			// With both limits set, an oversized result is transposed when swapping axes could
			// help: with a width limit of 5 and a height limit of 10, a result 8 wide exceeds the
			// width and 10 > 5, so it is transposed.
			bool needTranspose = false;
			if (maxSolutionWidth > 0 && maxSolutionHeight > 0) {
				// If it doesn't fit the width but would fit height...
				if (s.Width () > maxSolutionWidth && maxSolutionHeight > maxSolutionWidth) {
					needTranspose = true;
				}
				// If it doesn't fit the height but would fit width...
				else if (s.Height () > maxSolutionHeight && maxSolutionWidth > maxSolutionHeight) {
					needTranspose = true;
				}
			}
			if (needTranspose) {
				Assem transposed = new Assem(s, true);
				transposed.Transpose ();
				yield return transposed;
			} else {
				yield return s;
			}
		}
	}
	
	/// <summary>
	/// foundSolutions and foundFailures are the same list objects at every depth, so an endpoint
	/// found deep in one branch prunes all later branches; recursionDepth only sets the width of
	/// the log markers.
	/// </summary>
	private static IEnumerable<Assem> FindEndpointsFrom(
		Assem assem, List<Assem> foundSolutions, List<Assem> foundFailures,
		int maxSolutionWidth, int maxSolutionHeight,
		System.Diagnostics.Stopwatch stopwatch, float quitAfterSeconds, int quitAfterSolutions, int minSolutionsToFind, int recursionDepth=1
	)
	{
		if (DBG >= 2) {
			UnityEngine.Debug.Log ("FindEndpointsFrom(): " + new String('#', recursionDepth) + "  assem has: " + assem.AllContainedIntersectionsAsString() + ",  will try adding these " + assem.RemainingConnectableIntersections().Count + " intersections: " + assem.RemainingConnectableIntersectionsAsString());
		}
		foreach (Inter interToAdd in assem.RemainingConnectableIntersections()) {
			
			// The time limit applies only once minSolutionsToFind solutions exist, so with a
			// minimum of 1 the search runs past the limit until a first solution appears. A break
			// leaves only this level's loop; each caller level hits the same test on its next
			// candidate.
			if (quitAfterSeconds > 0 && stopwatch.ElapsedMilliseconds / 1000f >= quitAfterSeconds && foundSolutions.Count >= minSolutionsToFind) {
				solutionSearchAborted = true;
				break;  // no need to examine all permutations
			}
			if (quitAfterSolutions > 0 && foundSolutions.Count >= quitAfterSolutions) {
				solutionSearchAborted = true;
				break;  // no need to examine all permutations
			}
			loopCounter += 1;

			if (DBG >= 2) {
				UnityEngine.Debug.Log("FindEndpointsFrom(): " + new String('@', recursionDepth) + ">  trying intersection: " + interToAdd);
			}
			// The lookahead is the set this Assem would contain with interToAdd, tested before
			// AddInterIfPossible so that known outcomes are skipped cheaply.
			HashSet<Inter> lookaheadInters = new HashSet<Inter>(assem.AllContainedIntersections());
			lookaheadInters.Add(interToAdd);
			
			if (IsAlreadyAsolution(lookaheadInters, foundSolutions)) {
				repeatSolutionsA += 1;  // performance measurement
				if (DBG >= 2) {
					UnityEngine.Debug.Log ("  FindSolutionsFrom(): Can STOP because this (lookahead) is already a solution.");
				}
				continue;
			}
			if (IsAlreadyAfailure(lookaheadInters, foundFailures)) {
				repeatFailures += 1;  // performance measurement
				if (DBG >= 2) {
					UnityEngine.Debug.Log ("  FindSolutionsFrom(): Can STOP because this (lookahead) is already a failure.");
				}
				continue;
			}
			
			// The delta reports whether adding interToAdd completes a solution, causes a failure,
			// or leaves a partial Assem to extend; NewAssemWithDeltaApplied builds the Assem for
			// each case that is kept.
			var delta = assem.AddInterIfPossible(interToAdd);
			assemCounter += 1;
			
			if (delta.isSolution) {
				// Checked again against the intersection set that the delta yields, since the
				// lookahead test used only the contained set plus interToAdd.
				if (IsAlreadyAsolution(assem.AllContainedIntersections(delta), foundSolutions)) {
					repeatSolutionsB += 1;  // performance measurement
					if (DBG >= 2) {
						UnityEngine.Debug.Log("  FindSolutionsFrom(): This solution was already a solution.");
					}
					continue;
				}

				var solutionAssem = assem.NewAssemWithDeltaApplied(delta);
				if (DBG >= 2) {
					UnityEngine.Debug.Log ("  FindSolutionsFrom(): Found a SOLUTION:  " + solutionAssem.AllContainedIntersectionsAsString ());
				}
				foundSolutions.Add(solutionAssem);
				endpointCounter += 1;
				yield return solutionAssem;
				
			} else if (delta.isFailure) {
				
				var failureAssem = assem.NewAssemWithDeltaApplied(delta);
				if (DBG >= 2) {
					UnityEngine.Debug.Log("  FindSolutionsFrom(): Found a FAILURE:  " + failureAssem.AllContainedIntersectionsAsString());
				}
				foundFailures.Add(failureAssem);
				endpointCounter += 1;
				
			} else {  // success, continue the recursion...
				
				var assemWithInterAdded = assem.NewAssemWithDeltaApplied(delta);
				
				foreach (Assem s in FindEndpointsFrom(assemWithInterAdded, foundSolutions, foundFailures, maxSolutionWidth, maxSolutionHeight, stopwatch, quitAfterSeconds, quitAfterSolutions, minSolutionsToFind, recursionDepth + 1)) {
					yield return s;
				}
			}
			
		}
	}
	
	/// <summary>
	/// Uses exact set equality, so a solution counts as a repeat only if it holds the same Inters;
	/// each call scans every solution found so far.
	/// </summary>
	private static bool IsAlreadyAsolution(HashSet<Inter> assemInters, List<Assem> foundSolutions) {
		
		foreach (Assem s in foundSolutions) {
			if (s.AllContainedIntersections().SetEquals(assemInters)) {
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Uses a subset test: any set containing all the Inters of a recorded failure counts as
	/// failing, so a failure {A,B} rules out {A,B,C}.
	/// </summary>
	private static bool IsAlreadyAfailure(HashSet<Inter> assemInters, List<Assem> foundFailures) {
		
		foreach (Assem f in foundFailures) {
			if (f.AllContainedIntersections().IsSubsetOf(assemInters)) {
				return true;
			}
		}
		return false;
	}
}


}  // end namespace LevelGeneration

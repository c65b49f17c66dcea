namespace LevelGeneration {


    using System;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// A partial crossword grid: placed words with their origins, the inters already used, and the
    /// inters still available for extending it. Each step produces a new Assem through a Delta, so
    /// an existing Assem is never changed by an attempted placement.
    /// </summary>
    public class Assem {
        protected HashSet<Word> remainingWords;
        protected Boolean isFailure = false;
        protected Boolean isSolution = false;
        protected IntersSet containedInters = null;
        protected IntersSet remainingInters;
        protected XYarray atXY;
        protected Int32 footprintSize = -1;
        protected Int32 maxSolutionWidth;
        protected Int32 maxSolutionHeight;
        protected Dictionary<Word, WordPlacement> wordPlacements;

        public class WordPlacement {
            public Int32 originX, originY;
            public Boolean isVertical;
            public WordPlacement(Int32 x, Int32 y, Boolean isVertical) {
                this.originX  = x;
                this.originY  = y;
                this.isVertical = isVertical;
            }
        }
        /// <summary>
        /// A proposed change to an Assem. It holds its own XYarray overlay, and its bounds are
        /// merged with the parent's to test the size limit before anything is committed.
        /// </summary>
        public class Delta {
            public Boolean isSolution = false;                                  // Does this Delta take its Assem to a solution?
            public Boolean isFailure = false;                                   // Does this Delta take its Assem to a failure?
            public HashSet<Inter> intersToApply = new HashSet<Inter>();         // Inters to be applied when the Delta is
            public XYarray atXY = new XYarray();                                // A 2D array as an overlay+delta of the parent Assem's
            public Dictionary<Word, WordPlacement> wordsToPlace = new Dictionary<Word, WordPlacement>();    // List of words to be placed, accompanied by the relative coordinates of their origin
            public Int32 boundXleft, boundXright, boundYtop, boundYbottom;
        }

        /// <summary>
        /// containedInters stays null until the first Delta is applied, and every "is this Assem
        /// empty" check relies on that null.
        /// </summary>
        public Assem(IntersSet inters, List<Word> wordsNeededToAdd, Int32 maxSolutionWidth, Int32 maxSolutionHeight) {
            this.remainingWords = new HashSet<Word>(wordsNeededToAdd);
            this.isFailure = false;
            this.isSolution = false;
            this.containedInters = null;
            this.remainingInters = inters;
            this.atXY = new XYarray();
            this.maxSolutionWidth  = maxSolutionWidth;
            this.maxSolutionHeight = maxSolutionHeight;
            this.wordPlacements = new Dictionary<Word, WordPlacement>();
        }

        // CTOR: Copies an existing Assem; its remaining IntersSet is only copied when requested.
        public Assem(Assem orig, Boolean copyRemainingInters = true) {
            // The sets and the dictionary are copied so the new Assem can change them without
            // touching the original, but the WordPlacement objects themselves are shared.
            this.remainingWords = new HashSet<Word>(orig.remainingWords);
            this.isFailure = orig.isFailure;
            this.isSolution = orig.isSolution;
            this.footprintSize = orig.footprintSize;
            this.containedInters = orig.containedInters == null ? null : new IntersSet(orig.containedInters);
            // If remainingInters is not copied, any later call that reads it, such as
            // RemainingConnectableIntersections, would hit a null.
            this.remainingInters = copyRemainingInters ? new IntersSet(orig.remainingInters) : null; // Solution Assems don't need this info.
            this.atXY = new XYarray(orig.atXY);
            this.maxSolutionWidth  = orig.maxSolutionWidth;
            this.maxSolutionHeight = orig.maxSolutionHeight;
            this.wordPlacements = new Dictionary<Word, WordPlacement>(orig.wordPlacements);
        }


        public Boolean IsSolution() {
            return this.isSolution;
        }

        public Boolean IsFailure() {
            return this.isFailure;
        }

        // Height and Width of the Solution, relative to the Delta
        public Int32 Width(Delta delta = null) {
            // Spans are measured as right minus left, the right bound lying past the last cell. A
            // word on cells x = 0 to 3 has bounds 0 and 4, so width 4.
            if (delta != null) {
                Int32 leftES  = Math.Min(this.atXY.boundXleft, delta.atXY.boundXleft);
                Int32 rightES = Math.Max(this.atXY.boundXright, delta.atXY.boundXright);
                return rightES - leftES;
            } else {
                return this.atXY.boundXright - this.atXY.boundXleft;
            }
        }

        public Int32 Height(Delta delta = null) {
            if (delta != null) {
                Int32 topES    = Math.Min(this.atXY.boundYtop, delta.atXY.boundYtop);
                Int32 bottomES = Math.Max(this.atXY.boundYbottom, delta.atXY.boundYbottom);
                return bottomES - topES;
            } else {
                return this.atXY.boundYbottom - this.atXY.boundYtop;
            }
        }

        public Int32 FootprintSize() {
            return footprintSize;
        }

        protected void CalcFootprintSize() {
            Int32 w = atXY.boundXright - atXY.boundXleft;
            Int32 h = atXY.boundYbottom - atXY.boundYtop;
            // The width-by-height area is multiplied by the longer side, which penalises long thin
            // grids. For example, 4x4 gives 64, while 2x8 gives 128 even though both areas are 16.
            this.footprintSize = w * h * Math.Max(w, h);
        }

        public List<String> WordsAsStrings() {
            List<String> ret = new List<String>();
            foreach (Word w in this.wordPlacements.Keys) {
                ret.Add(w.ToString());
            }
            return ret;
        }

        public List<Word> WordsList() {
            // This throws if no Delta has been applied yet, because containedInters is still null
            // then.
            return this.containedInters.GetWordsList();
        }

        public Boolean HasWord(Word word) {
            return this.containedInters.HasWord(word);
        }

        public HashSet<Inter> AllContainedIntersections(Delta includeDelta = null) {
            if (this.containedInters == null) {
                if (includeDelta != null) {
                    // This returns the Delta's own set rather than a copy, so a caller that
                    // changes it also changes the Delta.
                    return includeDelta.intersToApply;
                } else {
                    return new HashSet<Inter>(); //  return an empty set
                }
            } else {
                if (includeDelta == null) {
                    return this.containedInters.GetAllIntersections();
                } else {
                    HashSet<Inter> hsInter = new HashSet<Inter>(this.containedInters.GetAllIntersections());
                    hsInter.UnionWith(includeDelta.intersToApply);
                    return hsInter;
                }
            }
        }

        public String AllContainedIntersectionsAsString(Delta includeDelta = null) {
            List<String> ret = new List<String>();
            HashSet<Inter> hs = this.AllContainedIntersections(includeDelta);
            foreach (Inter inter in hs) {
                ret.Add(inter.ToString());
            }
            return String.Join(",  ", ret.ToArray());
        }

        public List<Inter> RemainingConnectableIntersections() {
            if (this.containedInters == null) {
                // With no words placed, the search begins from the inters that have the fewest
                // words.
                return this.remainingInters.GetFewestWordsIntersections();
            } else {
                HashSet<Word> searchWords;

                if (this.containedInters.Count == 0) {
                    // An Assem whose containedInters is empty still has placed words, for example
                    // a Delta that placed words without recording an inter. So the search uses the
                    // placement keys instead.
                    searchWords = new HashSet<Word>(this.wordPlacements.Keys);
                } else {
                    searchWords = this.containedInters.GetWords();
                }
                return this.remainingInters.GetAllIntersectionsWithWords(searchWords);
            }
        }

        public String RemainingConnectableIntersectionsAsString() {
            List<String> ret = new List<String>();
            List<Inter> l = this.RemainingConnectableIntersections();
            foreach (Inter intersection in l) {
                ret.Add(intersection.ToString());
            }
            return String.Join(",  ", ret.ToArray());
        }

        public KeyValuePair<Int32, Int32> WordOrigin(Word word, Boolean centerTheAssembly = false) {
            WordPlacement wp = this.wordPlacements[word];
            Int32 originX = wp.originX;
            Int32 originY = wp.originY;
            if (centerTheAssembly) {
                // This moves the origin so that the grid's centre lands near 0,0. For example,
                // with bounds from 2 to 6 the shift is -2 - 5/2 = -4, so x = 2 becomes -2.
                originX = originX - this.atXY.boundXleft - (this.atXY.boundXright - this.atXY.boundXleft + 1) / 2;
                originY = originY - this.atXY.boundYtop - (this.atXY.boundYbottom - this.atXY.boundYtop + 1) / 2;
            }
            return new KeyValuePair<Int32, Int32>(originX, originY);
        }

        public Boolean WordIsVertical(Word word) {
            return this.wordPlacements[word].isVertical;
        }

        // This method indexes the word placements to find the particular Word at the given XY location - and
        //  - returns that Word, as a KeyValuePair with the index into the Word
        // This method is only used by FindIntersectionThatWouldBeAt()
        protected KeyValuePair<Word, Int32> FindOwnerOf(Int32 x, Int32 y) {
            // This is a linear scan, and the first word found to cover (x,y) is returned. A
            // crossing cell belongs to two words, but this is only reached for cells that are not
            // yet crossings.
            foreach (Word word in this.wordPlacements.Keys) {
                WordPlacement wp = this.wordPlacements[word];
                Int32 originX = wp.originX;
                Int32 originY = wp.originY;
                if (wp.isVertical) {
                    if ((x == originX) && (y >= originY && (y - originY) < word.Length())) {
                        return new KeyValuePair<Word, Int32>(word, y - originY);
                    }
                } else {
                    if ((y == originY) && (x >= originX && (x - originX) < word.Length())) {
                        return new KeyValuePair<Word, Int32>(word, x - originX);
                    }
                }
            }
            return new KeyValuePair<Word, Int32>(null, 0);
        }

        // This method loads the relevant inter, given that:
        //  - the incoming Word is being placed with its incomingCharPos letter on an already-placed Word - and
        //  - the char at the given (x,y) matches the Word occupying that spot (i.e. the incoming is colliding
        //    with an existing Word.
        // Thus, this Word and position completely defines an Inter, since that same incoming Word is being placed into an occupied spot.
        // The inter is not guaranteed to be non-null.
        protected Inter FindIntersectionThatWouldBeAt(Int32 x, Int32 y, Word incomingWord, Int32 incomingCharPos) {
            KeyValuePair<Word, Int32> kvp = this.FindOwnerOf(x, y);
            if (kvp.Key == null) {
                Debug.Log("FindIntersectionThatWouldBeAt(): could not find owning Word of character at position " + x + "," + y);
                throw new LevelGenerationException("FindIntersectionThatWouldBeAt(): could not find owning Word of character at position " + x + "," + y);
            }
            // Inters are looked up as (incoming word, incoming letter position, owning word,
            // owning letter position). The result can be null if remainingInters no longer holds
            // that inter.
            return this.remainingInters.Get(incomingWord, incomingCharPos, kvp.Key, kvp.Value);
        }

        /// <summary>
        /// Swaps x and y throughout and flips each word's direction. Both atXY and every placement
        /// must be transposed, or the two would no longer agree.
        /// </summary>
        public void Transpose() {
            atXY.Transpose();
            Dictionary<Word, WordPlacement> transposedPlacements = new Dictionary<Word, WordPlacement>();
            foreach (Word word in this.wordPlacements.Keys) {
                WordPlacement wp = this.wordPlacements[word];
                Int32 originX = wp.originY;
                Int32 originY = wp.originX;
                transposedPlacements[word] = new WordPlacement(originX, originY, !wp.isVertical);
            }
            this.wordPlacements = transposedPlacements;
        }

        // Given an intersection that isn't already placed into this Assem,
        //  - try to insert its missing word into this Assem, and
        //  - return a Delta describing the placement; if unsuccessful, the Delta is marked as a failure.
        public Delta AddInterIfPossible(Inter inter) {
            Boolean hasFirstWord;
            Delta workingDelta = new Delta();

            // If this Assem is completely empty, add the first word so that the intersection sits at the origin
            if (this.containedInters == null) {
                // The first word is placed horizontally, shifted so that its crossing letter sits
                // at x = 0. The Delta needs this word in wordsToPlace before the second word is
                // tried.
                workingDelta.isFailure = !AddWordIfPossible(inter.GetFirstWord(), new KeyValuePair<Int32, Int32>(-inter.GetFirstLetterPosition(), 0), false, workingDelta, true);
                if (workingDelta.isFailure) { return workingDelta; }
                hasFirstWord = true;
            } else {
                // Exactly one of the inter's two words must already be placed. If both are placed
                // or neither is, the inter cannot be used to join a new word, and an exception is
                // thrown.
                hasFirstWord = this.HasWord(inter.GetFirstWord());
                if (this.HasWord(inter.GetSecondWord())) {
                    if (hasFirstWord) {
                        Debug.Log("AddInterIfPossible() ERROR: already have both words in intersection: " + inter);
                        throw new LevelGenerationException("AddInterIfPossible() already has both words in intersection: " + inter);
                    }
                } else if (!hasFirstWord) {
                    Debug.Log("AddInterIfPossible() ERROR: can't add intersection: " + inter + " because I don't have either word");
                    throw new LevelGenerationException("AddInterIfPossible() can't add intersection: " + inter + " because doesn't have either word");
                }
            }

            // The isInitialInter flag is read again here, before any Delta is applied, so it still
            // reflects whether the Assem was empty.
            AddInterWordIfPossible(inter, !hasFirstWord, workingDelta, this.containedInters == null);
            return workingDelta;
        }

        protected Delta AddInterWordIfPossible(Inter inter, Boolean toAddIsFirstInInter, Delta workingDelta, Boolean isInitialInter) {
            // Work out which word is being added and which already exists in the Assem.
            Word wordToAdd   = toAddIsFirstInInter ? inter.GetFirstWord() : inter.GetSecondWord();
            Word existingWord = toAddIsFirstInInter ? inter.GetSecondWord() : inter.GetFirstWord();

            Int32 charPosToAdd   = toAddIsFirstInInter ? inter.GetFirstLetterPosition() : inter.GetSecondLetterPosition();
            Int32 charPosExisting = toAddIsFirstInInter ? inter.GetSecondLetterPosition() : inter.GetFirstLetterPosition();
            // A crossing word always runs at right angles to the word it crosses.
            Boolean vertically    = isInitialInter ? false : this.WordIsVertical(existingWord);  // The first word just sits horizontally in its origin system
            Boolean incomingVertically = !vertically;
            // On the first inter, the existing word's origin is not in wordPlacements yet, so it
            // is recomputed the same way as in AddInterIfPossible.
            KeyValuePair<Int32, Int32> existingWordOrigin = isInitialInter ? new KeyValuePair<Int32, Int32>(-inter.GetFirstLetterPosition(), 0) : this.WordOrigin(existingWord);

            // Origin of the new Word relative to the intersection
            KeyValuePair<Int32, Int32> wordToAddOrigin = vertically ? 
                new KeyValuePair<Int32, Int32>(existingWordOrigin.Key, existingWordOrigin.Value + charPosExisting) :
                new KeyValuePair<Int32, Int32>(existingWordOrigin.Key + charPosExisting, existingWordOrigin.Value);
            // Rationalize the incoming Word's origin so that the word overlays the shared letter
            wordToAddOrigin = incomingVertically ? 
                new KeyValuePair<Int32, Int32>(wordToAddOrigin.Key, wordToAddOrigin.Value - charPosToAdd) :
                new KeyValuePair<Int32, Int32>(wordToAddOrigin.Key - charPosToAdd, wordToAddOrigin.Value);

            if (LevelGenerator.DBG >= 3) {
                Debug.Log("AddInterWordIfPossible(\"" + inter + "\" isInitialInter=" + isInitialInter + "): toAddIsFirst? " + toAddIsFirstInInter + 
                    " wordToAdd=\"" + wordToAdd + "\" " + (incomingVertically ? "Vertical" : "Horizontal") + " " + wordToAddOrigin.Key + "," + wordToAddOrigin.Value + "   " + 
                    "existingWord=\"" + existingWord + "\" " +  (vertically ? "Vertical" : "Horizontal") + " " + existingWordOrigin.Key + "," + existingWordOrigin.Value);
            }

            // Try to add the incoming word at the requested position, noting that incomingVertically tells us the incoming word's direction
            Boolean retVal = this.AddWordIfPossible(wordToAdd, wordToAddOrigin, incomingVertically, workingDelta);
            if (isInitialInter) {
                // The first crossing always lies at 0,0 by construction. Marking it stops a third
                // word from crossing at that cell.
                workingDelta.atXY.SetIntersectionAt(0, 0);
                workingDelta.intersToApply.Add(inter);
            }
            if (!retVal) {
                workingDelta.isFailure = true;    // Incoming word didn't fit, so its Inter shouldn't be re-considered
                // The failed inter is still recorded so that the failure Assem counts it as tried
                // and it is not chosen again.
                workingDelta.intersToApply.Add(inter);
            } else if (this.remainingWords.SetEquals(workingDelta.wordsToPlace.Keys)) { // After successful AddWordIfPossible(), if the new Assem has all its words, it's complete and is a solution
                workingDelta.isSolution = true;
            }
            return workingDelta;
        }


        // This method attempts to add a word at the desired position and orientation to the provided delta.  If successful,
        // the Delta is updated to reflect the change.
        protected Boolean AddWordIfPossible(Word word, KeyValuePair<Int32, Int32> originXY, Boolean isVertical, Delta workingDelta, Boolean isInitialWord = false) {
            if (LevelGenerator.DBG >= 3) {
                Debug.Log("AddWordIfPossible(): trying to place \"" + word + "\" at " + originXY.Key + "," + originXY.Value + " " +
                    (isVertical ? "vertically" : "horizontally"));
            }

            Int32 x = originXY.Key;
            Int32 y = originXY.Value;
            char[] letters = word.GetLettersArray();
            List<Inter> incurredIntersections = new List<Inter>(); 
            List<Inter> otherIntersectionsToInvalidate = new List<Inter>();

            // The word is checked one cell at a time, and the first rejected cell stops the
            // placement. Cells written to the Delta before that point stay in its overlay, but the
            // Delta is then marked as a failure.
            for (Int32 index = 0; index < letters.Length; index++) {
                Inter incurredIntersection = null;  // This is an inter that will be incurred by this character - being added to another existingWord that's already in place
                List<Inter> stillOtherIntersectionsToInvalidate = null;
                Boolean success = AddCharIfPossible(word, index, isVertical, 
                    isVertical ? x : x + index,
                    isVertical ? y + index : y,
                    ref incurredIntersection, workingDelta, ref stillOtherIntersectionsToInvalidate);
                if (!success) {
                    if (LevelGenerator.DBG >= 2) {
                        Debug.Log("AddWordIfPossible(): failed to place " + word + " at " + originXY.Key + "," + originXY.Value + " " +
                            (isVertical ? "vertically" : "horizontally"));
                    }
                    return false;
                }
                if (incurredIntersection != null) {
                    incurredIntersections.Add(incurredIntersection);
                }
                // These lists are gathered but never copied into the Delta.
                otherIntersectionsToInvalidate.AddRange(stillOtherIntersectionsToInvalidate);
            }

            // Update the delta and return true
            workingDelta.wordsToPlace[word] = new WordPlacement(x, y, isVertical);
            foreach (Inter inter in incurredIntersections) {
                workingDelta.intersToApply.Add(inter);
            }
            if (LevelGenerator.DBG >= 2) {
                Debug.Log("AddWordIfPossible(): succeeded placing " + word + " at " + originXY.Key + "," + originXY.Value + " " +
                    (isVertical ? "vertically" : "horizontally"));
            }
            return true;
        }


        // This method attempts to add a character to the provided delta's XYArray.  Adding the character may fail
        // for several reasons, in which case false is returned.  The types of failure are:
        // 1) the position is already a known intersection
        // 2) char at that position is in conflict
        // 3) the position is free, but there is a letter beside it, perpendicular to the word:
        //      3.1) the new word is horizontal, and there is a letter above or below the position
        //      3.2) the new word is vertical, and there is a letter to the left or right of the position
        // 4) the char is at an end of the word and another letter immediately precedes or follows it:
        //      4.1) for vertical words, above pos 0 and below pos (length-1)
        //      4.2) for horizontal words, left of pos 0 and right of pos (length-1)
        // 5) the resulting solution would exceed the maximum width and height (in either orientation)
        protected Boolean AddCharIfPossible(Word word, Int32 pos, Boolean vertically, Int32 x, Int32 y,
            ref Inter incurredIntersection,     // original inter only
            Delta workingDelta, ref List<Inter> otherIntersectionsToInvalidate) {  // "extra" inters only

            incurredIntersection = null;
            otherIntersectionsToInvalidate = new List<Inter>(); // this is what the caller expects

            // Which character goes in this position?
            char letter = word.LetterAt(pos);
            // Only the parent's committed grid is read here, not the Delta's overlay. Letters
            // placed earlier in the same Delta, such as the first word of an initial inter, are
            // not seen by these checks.
            char existingLetter = this.atXY.CharAt(x, y);
            Boolean isIntersecting = false;

            // If this position is occupied...
            if (existingLetter != 0) {
                // ... and it's already deemed to be an Intersection, fail
                if (this.atXY.IntersectionAt(x, y)) { return false; }  // If this is already a known intersection, it can't also be one now.

                // ... and it's not the same letter as the char that's being placed, fail
                if (existingLetter != letter) {
                    return false; // we can't add an unrelated char
                }
                // its the same letter as we're trying to put down, so work out which intersection the placing word is intersecting with
                incurredIntersection = this.FindIntersectionThatWouldBeAt(x, y, word, pos);
                if (incurredIntersection == null) {
                    Debug.Log("AddCharAt(): could not find intersection for " + word + ":" + pos + " at position " + x + "," + y);
                    throw new LevelGenerationException("AddCharAt(): could not find intersection for " + word + ":" + pos + " at position " + x + "," + y);
                }
                isIntersecting = true;
            } else {
                // If this position is free but it has another board letter on either side of the position (perpendicular to this word), fail
                if (vertically) {
                    if (atXY.CharAt(x - 1, y) != 0) { return false; }
                    if (atXY.CharAt(x + 1, y) != 0) { return false; }
                } else {
                    if (atXY.CharAt(x, y - 1) != 0) { return false; }
                    if (atXY.CharAt(x, y + 1) != 0) { return false; }
                }

                if (vertically) {
                    // The cells just before the first letter and just after the last letter must
                    // be empty. Otherwise the word would run into another letter and read as a
                    // longer word.
                    if (pos == 0 && atXY.CharAt(x, y - 1) != 0) { return false; }
                    if (pos == word.Length() - 1 && atXY.CharAt(x, y + 1) != 0) { return false; }
                } else {
                    if (pos == 0 && atXY.CharAt(x - 1, y) != 0) { return false; }
                    if (pos == word.Length() - 1 && atXY.CharAt(x + 1, y) != 0) { return false; }
                }
            }

            // ... otherwise (position free or already-matching-intersecting), add the char to workingDelta.atXY 
            workingDelta.atXY.SetCharAt(x, y, letter, isIntersecting);

            if (maxSolutionWidth > 0 || maxSolutionHeight > 0) {
                // The size limit is met if the grid fits in either orientation, because it could
                // be transposed. For example, with a 5 by 10 limit, a 10 by 5 grid is accepted.
                if ((this.Width(workingDelta) > maxSolutionWidth || this.Height(workingDelta) > maxSolutionHeight) && (this.Width(workingDelta) > maxSolutionHeight || this.Height(workingDelta) > maxSolutionWidth)) {
                    return false;
                }
            }

            return true;
        }

        // Create a completed-Assem from an ongoing, incomplete Assem with its delta added
        public Assem NewAssemWithDeltaApplied(Delta delta) {
            // Finished Assems, whether solutions or failures, are never extended, so their
            // remaining inters are not copied.
            Assem newAssem = new Assem(this, !delta.isSolution && !delta.isFailure);
            if (newAssem.containedInters == null) { newAssem.containedInters = new IntersSet(); }
            newAssem.isSolution = delta.isSolution;
            newAssem.isFailure  = delta.isFailure;

            foreach (Inter inter in delta.intersToApply) {
                // Record that this inter has been added to the area
                newAssem.containedInters.Add(inter);

                // If this Assem isn't a solution or failure, remove this inter from future availablity
                if (!newAssem.isSolution && !newAssem.isFailure) {
                    // Once a letter position is used in a crossing, it cannot be used in any other
                    // crossing.
                    newAssem.remainingInters.RemoveAllIntersOf(inter.GetFirstWord(), inter.GetFirstLetterPosition());
                    newAssem.remainingInters.RemoveAllIntersOf(inter.GetSecondWord(), inter.GetSecondLetterPosition());
                }
            }

            // Two different word-placement-recordings+removal strategies, as appropriate:
            if(delta.wordsToPlace.Count == 2) {
                // If you only have two new words from delta, we just remove the edges between the two words from the remainingInters.
                Word[] arr = new Word[2];
                Int32 index = 0;
                foreach (KeyValuePair<Word, WordPlacement> kvp in delta.wordsToPlace) {
                    Word word = kvp.Key;
                    newAssem.remainingWords.Remove(word);
                    arr[index++] = word;
                    // remember the offset/placements of this word in the area solution
                    newAssem.wordPlacements[word] = kvp.Value;
                }
                // remove all edges between wordsInArea[0] and [1], but don't change Assems just because they're complete
                if (!newAssem.isSolution && !newAssem.isFailure) {
                    if (LevelGenerator.DBG >= 2) {
                        Debug.Log("NewAssemWithDeltaApplied(): calling newAssem.remainingInters.RemoveIntersBetweenWords(" + arr[0] + ", " + arr[1] + ")");
                    }
                    newAssem.remainingInters.RemoveIntersBetweenWords(arr[0], arr[1]);
                }
            } else {
                // If you don't have exactly two new words
                foreach (KeyValuePair<Word, WordPlacement> kvp in delta.wordsToPlace) {
                    Word word = kvp.Key;
                    // Remove the new area word from the assem's remaining words list
                    newAssem.remainingWords.Remove(word);
                    // remove edges between thisNodesWords and other words in the area, but don't change Assems just because they're complete
                    if (!newAssem.isSolution && !newAssem.isFailure) {
                        if (LevelGenerator.DBG >= 2) {
                            List<String> words = new List<String>();
                            foreach (Word w in this.wordPlacements.Keys) { words.Add(w.ToString()); }
                            Debug.Log("NewAssemWithDeltaApplied(): calling newAssem.remainingInters.RemoveIntersBetweenWords(" + word + ",  " + String.Join(",", words.ToArray()) + ")");
                        }
                        // This reads this.wordPlacements, which is the parent's, so it does not
                        // include words placed earlier in the same Delta.
                        newAssem.remainingInters.RemoveIntersBetweenWords(word, new HashSet<Word>(this.wordPlacements.Keys));
                    }
                    // remember the offset/placements of this word in the area solution
                    newAssem.wordPlacements[word] = kvp.Value;
                }

            }
            // The grid is rebuilt as the parent overlaid with the Delta. The copy made by the copy
            // constructor is replaced.
            newAssem.atXY = new XYarray(this.atXY, delta.atXY);
            if (newAssem.isSolution) {
                // The footprint is computed only for solutions. Other Assems keep the copied
                // value, which is -1 for anything built from the first constructor.
                newAssem.CalcFootprintSize();
            }

            return newAssem;
        }
    }
}

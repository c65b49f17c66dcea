using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace LevelGeneration
{
	/// <summary>
	/// Builds the blocking tiles (tagged BoundingConditionsManager.BOUNDS_TAG) around the area the
	/// laid-out words may occupy; a letter touching one is out of bounds. Works in SolutionDisplayer's
	/// tiles: tile (x, y) is LETTER_SIZE square with its top left corner at (x, -y) * LETTER_SIZE.
	/// </summary>
	public static class BoundingShape
	{
		public const string BOUNDING_SHAPE_GAMEOBJECT_NAME = "BoundingShape";
		// Boxes stop short of their tile's edges so a letter in the next tile does not touch them, and
		// reach deep so that words on every z layer meet them.
		public const float EDGE_GAP = 0.1f;
		public const float BLOCKING_DEPTH = 200f;

		// The free-neighbour mask each BoundaryTileType is drawn for, unturned. Low bits: free sides
		// N, E, S, W; high bits: free corners NE, SE, SW, NW that lie beside no free side.
		private static readonly int[] TILE_MASKS = { 0x00, 0x01, 0x05, 0x03, 0x07, 0x10, 0x21, 0x41, 0x43, 0x30, 0x50, 0x61, 0x70, 0xF0, 0x0F };
		private static readonly int[] SIDE_X = { 0, 1, 0, -1 };
		private static readonly int[] SIDE_Y = { -1, 0, 1, 0 };

		/// <summary>
		/// The free area is every tile within buffer of a letter (shrinkwrap; diagonalBuffer counts a
		/// diagonal step as one, otherwise only straight steps count) or else the letters' bounding
		/// rectangle grown by buffer. Blocking fills externalBlockingSize tiles beyond that: the
		/// outlineThickness rings next to the free area as single drawn tiles, the rest as one undrawn
		/// box per row run. The words are read where they lie, so call this on the solved layout;
		/// solutionNode holds them, null takes every "Words" object.
		/// </summary>
		public static void GenerateGrid(GameObject solutionNode, bool shrinkwrap, int buffer, bool diagonalBuffer, int outlineThickness, int externalBlockingSize)
		{
			List<int> letterX = new List<int>(), letterY = new List<int>();
			foreach (WordComponent word in SolutionDisplayer.GetAllWordComponents(solutionNode))
			{
				bool vertical = word.wordOrientation == WordComponent.WordOrientation.VERTICAL;
				int length = word.wordString.Length;
				Vector3 position = word.transform.position / SolutionDisplayer.LETTER_SIZE;
				int originX = Mathf.RoundToInt(position.x - (vertical ? 0.5f : length / 2f));
				int originY = Mathf.RoundToInt(-position.y - (vertical ? length / 2f : 0.5f));
				for (int i = 0; i < length; i++)
				{
					letterX.Add(vertical ? originX : originX + i);
					letterY.Add(vertical ? originY + i : originY);
				}
			}
			if (letterX.Count == 0)
			{
				return;
			}

			int margin = buffer + externalBlockingSize;
			int left = letterX.Min() - margin, top = letterY.Min() - margin;
			int width = letterX.Max() + margin + 1 - left, height = letterY.Max() + margin + 1 - top;
			bool[,] free = new bool[width, height];
			for (int x = 0; x < width; x++)
			{
				for (int y = 0; y < height; y++)
				{
					free[x, y] = !shrinkwrap && x >= externalBlockingSize && x < width - externalBlockingSize && y >= externalBlockingSize && y < height - externalBlockingSize;
					for (int i = 0; shrinkwrap && !free[x, y] && i < letterX.Count; i++)
					{
						int dx = Mathf.Abs(left + x - letterX[i]), dy = Mathf.Abs(top + y - letterY[i]);
						free[x, y] = (diagonalBuffer ? Mathf.Max(dx, dy) : dx + dy) <= buffer;
					}
				}
			}

			GameObject root = GameObject.Find(BOUNDING_SHAPE_GAMEOBJECT_NAME);
			if (root != null)
			{
				GameObject.Destroy(root);
			}
			root = new GameObject(BOUNDING_SHAPE_GAMEOBJECT_NAME);

			for (int y = 0; y < height; y++)
			{
				int runStart = -1;
				for (int x = 0; x <= width; x++)
				{
					bool drawn = x < width && !free[x, y] && IsFreeWithin(free, x, y, outlineThickness);
					bool undrawn = x < width && !free[x, y] && !drawn;
					if (undrawn && runStart < 0)
					{
						runStart = x;
					}
					else if (!undrawn && runStart >= 0)
					{
						AddBlock(root, left + runStart, top + y, x - runStart, -1);
						runStart = -1;
					}
					if (drawn)
					{
						int mask = 0;
						for (int i = 0; i < 4; i++)
						{
							int j = (i + 1) % 4;
							mask |= IsFree(free, x + SIDE_X[i], y + SIDE_Y[i]) ? 1 << i : 0;
							bool freeCorner = IsFree(free, x + SIDE_X[i] + SIDE_X[j], y + SIDE_Y[i] + SIDE_Y[j]);
							mask |= freeCorner && (mask & (1 << i)) == 0 && !IsFree(free, x + SIDE_X[j], y + SIDE_Y[j]) ? 16 << i : 0;
						}
						AddBlock(root, left + x, top + y, 1, mask);
					}
				}
			}
		}

		private static bool IsFree(bool[,] free, int x, int y)
		{
			return x >= 0 && y >= 0 && x < free.GetLength(0) && y < free.GetLength(1) && free[x, y];
		}

		private static bool IsFreeWithin(bool[,] free, int x, int y, int distance)
		{
			for (int dx = -distance; dx <= distance; dx++)
			{
				for (int dy = -distance; dy <= distance; dy++)
				{
					if (IsFree(free, x + dx, y + dy))
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// A trigger box over length tiles of row y from tile x. A mask of -1 gives an undrawn box;
		/// otherwise a one-tile sprite of the BoundaryTileType whose mask, turned clockwise a number
		/// of quarter turns, matches, turned the same way.
		/// </summary>
		private static void AddBlock(GameObject root, int x, int y, int length, int mask)
		{
			float size = SolutionDisplayer.LETTER_SIZE;
			GameObject block = new GameObject("Blocking");
			block.tag = BoundingConditionsManager.BOUNDS_TAG;
			block.transform.parent = root.transform;
			block.transform.position = new Vector3((x + length / 2f) * size, -(y + 0.5f) * size, 0);
			BoxCollider box = block.AddComponent<BoxCollider>();
			box.isTrigger = true;
			box.size = new Vector3(length * size - 2 * EDGE_GAP, size - 2 * EDGE_GAP, BLOCKING_DEPTH);
			for (int kind = 0; mask >= 0 && kind < TILE_MASKS.Length; kind++)
			{
				int turned = TILE_MASKS[kind];
				for (int turns = 0; turns < 4; turns++, turned = TurnClockwise(turned))
				{
					if (turned == mask)
					{
						block.name = ((BoundaryTileType)kind).ToString();
						block.transform.rotation = Quaternion.Euler(0, 0, -90 * turns);
						block.AddComponent<tk2dSprite>().SetSprite(block.name);
						return;
					}
				}
			}
		}

		private static int TurnClockwise(int mask)
		{
			int sides = mask & 15, corners = mask >> 4;
			return ((sides << 1 | sides >> 3) & 15) | ((corners << 1 | corners >> 3) & 15) << 4;
		}
	}
}

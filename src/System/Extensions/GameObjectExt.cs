using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Common.Debugging;

namespace System.Extensions
{
	/// <summary>
	/// Extension helpers for GameObject and Transform hierarchies. The recursive searches walk the
	/// tree depth-first with an explicit stack, so deep hierarchies do not grow the call stack.
	/// </summary>
	public static class GameObjectExt
	{
		/// <summary>
		/// Gets the parent of this GameObject, or null if there isn't a parent.
		/// </summary>
		/// <returns>The parent GameObject, or null if there isn't one.</returns>
		/// <param name="val">Val.</param>
		public static GameObject GetParent(this GameObject val)
		{
			GameObject goParent = null;
			
			Transform transformParent = val.transform.parent;
			if (transformParent != null)
			{
				goParent = transformParent.gameObject;
			}
			return goParent;
		}
		
		/// <summary>
		/// A null parent always detaches. A non-null parent is applied only when there is no
		/// current parent or forceSet is true; otherwise the call logs an error and leaves the
		/// transform as it is.
		/// </summary>
		public static void SetParent (this GameObject val, GameObject parent, bool forceSet, bool keepLocalTransform)
		{
			Transform kTransformMy = val.transform;
			if (parent != null) 
			{
				// Only allow the setting of a parent if there isn't already one existing.
				// Otherwise if we re-parent a child it can screw up any positional information that we're depending on!
				if (kTransformMy.parent == null || forceSet)
				{
					if (keepLocalTransform)
					{
						// Assigning transform.parent keeps the world pose, which rewrites the
						// local values. Restoring the saved local position, scale and rotation
						// keeps the object's offset relative to its new parent instead.
						var oldPos = kTransformMy.localPosition;
						var oldScale = kTransformMy.localScale;
						var oldRot = kTransformMy.localRotation;
						kTransformMy.parent = parent.transform;
						kTransformMy.localPosition = oldPos;
						kTransformMy.localScale = oldScale;
						kTransformMy.localRotation = oldRot;
					}
					else
					{
						kTransformMy.parent = parent.transform;
					}
				}
				else
				{
					DebugUtils.LogError("Tried to set the parent when one already exists for " + val.name);
				}
			} 
			else 
			{
				kTransformMy.parent = null;			
			}
			
		}

		/// <summary>
		/// Recursively hides all renderers on this object and it's children.
		/// </summary>
		/// <param name="val"></param>
		public static void HideChildrenRecursive(this Transform val)
		{
			// Children are pushed in index order and popped in reverse, so the visit order is
			// depth-first from the last child. This is harmless here because every renderer is
			// disabled.
			Stack<Transform> stackofChildren = new Stack<Transform>();
			stackofChildren.Push(val);
			while (stackofChildren.Count > 0)
			{
				Transform curChild = stackofChildren.Pop();
				Renderer kRenderer = curChild.gameObject.GetComponent<Renderer>();
				if (kRenderer != null)
				{
					kRenderer.enabled = false;
				}
				
				int iChildCount = curChild.childCount;
				for (int iChild = 0; iChild < iChildCount; iChild++)
				{
					Transform kChildChild = curChild.GetChild(iChild);
					stackofChildren.Push(kChildChild);
				}
			}
		}

		/// <summary>
		/// Recursively shows all renderers on this object and it's children.
		/// </summary>
		/// <param name="val"></param>
		public static void ShowChildrenRecursive(this Transform val)
		{
			Stack<Transform> stackofChildren = new Stack<Transform>();
			stackofChildren.Push(val);
			while (stackofChildren.Count > 0)
			{
				Transform curChild = stackofChildren.Pop();
				Renderer kRenderer = curChild.gameObject.GetComponent<Renderer>();
				if (kRenderer != null)
				{
					kRenderer.enabled = true;
				}

				int iChildCount = curChild.childCount;
				for (int iChild = 0; iChild < iChildCount; iChild++)
				{
					Transform kChildChild = curChild.GetChild(iChild);
					stackofChildren.Push(kChildChild);
				}
			}
		}

		/// <summary>
		/// Searches all children of this GameObject that are one level deep and returns the child game object with that name.
		/// </summary>
		/// <param name="val"></param>
		/// <param name="childName"></param>
		/// <returns></returns>
		public static GameObject FindChild(this GameObject val, string childName)
		{
			// Transform.FindChild matches only direct children, so a grandchild with the same name
			// is not found.
			Transform kChildTarget = val.transform.FindChild(childName);
			return (kChildTarget != null) ? kChildTarget.gameObject : null;
		}

		/// <summary>
		/// Recursively searches all children of this Transform and returns the Transform with that name. Returns null if there's no Transform with this name.
		/// </summary>
		/// <param name="val"></param>
		/// <param name="childName"></param>
		/// <returns></returns>
		public static Transform FindChildRecursive(this Transform val, string childName)
		{
			Stack<Transform> stackofChildren = new Stack<Transform>();
			stackofChildren.Push(val);
			while (stackofChildren.Count > 0)
			{
				Transform curChild = stackofChildren.Pop();
				// The root itself is checked first, so a transform whose own name matches is
				// returned ahead of any descendant.
				if (curChild.name == childName)
				{
					return curChild;
				}

				int iChildCount = curChild.childCount;
				for (int iChild = 0; iChild < iChildCount; iChild++)
				{
					Transform kChildChild = curChild.GetChild(iChild);
					stackofChildren.Push(kChildChild);
				}
			}
			return null;
		}

		/// <summary>
		/// Recursively searches all children of this GameObject and returns the GameObject with that name. Returns null if there's no GameObject with this name.
		/// </summary>
		/// <param name="val"></param>
		/// <param name="childName"></param>
		/// <returns></returns>
		public static GameObject FindChildRecursive(this GameObject val, string childName)
		{
			GameObject goChild;
			try
			{
				// A failed search returns null, and the .gameObject access then throws. The catch
				// turns that case into a null result.
				goChild = val.transform.FindChildRecursive(childName).gameObject;
			}
			catch { goChild = null; }
			return goChild;
		}

		/// <summary>
		/// Recursively searches all children of this Transform and returns a list of all GameObjects that match the name. Note that returned list will be empty if not found.
		/// </summary>
		/// <param name="val"></param>
		/// <param name="childName"></param>
		/// <returns></returns>
		public static List<GameObject> FindAllChildrenOfName(this Transform val, string childName)
		{
			List<GameObject> kResultList = new List<GameObject>();

			Stack<Transform> stackofChildren = new Stack<Transform>();
			stackofChildren.Push(val);
			while (stackofChildren.Count > 0)
			{
				Transform curChild = stackofChildren.Pop();
				// The root is included when its name matches, and the list order follows the stack
				// (depth-first, later siblings first).
				if (curChild.name == childName)
				{
					kResultList.Add(curChild.gameObject);
				}

				int iChildCount = curChild.childCount;
				for (int iChild = 0; iChild < iChildCount; iChild++)
				{
					Transform kChildChild = curChild.GetChild(iChild);
					stackofChildren.Push(kChildChild);
				}
			}
			return kResultList;
		}

		/// <summary>
		/// Recursively searches all children of this GameObject and returns a list of all GameObjects that match the name. Note that returned list will be empty if none are found.
		/// </summary>
		/// <param name="val"></param>
		/// <param name="childName"></param>
		/// <returns></returns>
		public static List<GameObject> FindAllChildrenOfName(this GameObject val, string childName)
		{
			return FindAllChildrenOfName(val.transform, childName);
		}

		/// <summary>
		/// Returns an array of all immediate children of this GameObject.
		/// </summary>
		/// <param name="val">Val.</param>
		public static GameObject[] GetImmediateChildren(this GameObject val)
		{
			int iNumChildren = val.gameObject.transform.childCount;
			GameObject[] kObjArr = new GameObject[iNumChildren];
			for (int i = 0; i < iNumChildren; i++)
			{
				GameObject kCurChild = val.gameObject.transform.GetChild(i).gameObject;
				kObjArr[i] = kCurChild;
			}
			return kObjArr;
		}

		/// <summary>
		/// Returns a list of all child game objects recursively.
		/// </summary>
		/// <param name="val">Val.</param>
		public static List<GameObject> GetAllChildrenRecursive(this Transform val)
		{
			List<GameObject> kResultList = new List<GameObject>();
			
			Stack<Transform> stackofChildren = new Stack<Transform>();
			stackofChildren.Push(val);
			while (stackofChildren.Count > 0)
			{
				Transform curChild = stackofChildren.Pop();
				// The root's own GameObject is always the first entry, so a leaf transform yields
				// a list of one.
				kResultList.Add(curChild.gameObject);
				
				int iChildCount = curChild.childCount;
				for (int iChild = 0; iChild < iChildCount; iChild++)
				{
					Transform kChildChild = curChild.GetChild(iChild);
					stackofChildren.Push(kChildChild);
				}
			}
			return kResultList;
		}

		/// <summary>
		/// Returns the global scale of a transform by multiplying the transforms of this transform and all of its parents.
		/// </summary>
		/// <param name="val"></param>
		/// <returns></returns>
		public static Vector3 GetGlobalScale(this Transform val)
		{
			// This multiplies local scales up the chain and ignores rotation, so it differs from
			// lossyScale under rotated parents. For example, local 2 under a parent at 3 gives 6.
			Vector3 globalLossyScale = val.transform.localScale;
			for (Transform objTransform = val.parent; objTransform; objTransform = objTransform.parent)
			{
				globalLossyScale.x *= objTransform.localScale.x;
				globalLossyScale.y *= objTransform.localScale.y;
				globalLossyScale.z *= objTransform.localScale.z;
			}
			return globalLossyScale;
		}

		/// <summary>
		/// Sets the global/lossy scale of this transform.
		/// </summary>
		/// <param name="val"></param>
		/// <param name="newScale"></param>
		public static void SetGlobalScale(this Transform val, Vector3 newScale)
		{
			Vector3 parentGlobalScale = Vector3.one;
			if (val.parent)
			{
				parentGlobalScale = val.parent.GetGlobalScale();
			}

			// Dividing by the parent's product scale gives the local scale needed. For example, a
			// target of 6 under a parent at 3 sets local 2. A parent axis of zero yields infinity
			// or NaN.
			newScale.x /= parentGlobalScale.x;
			newScale.y /= parentGlobalScale.y;
			newScale.z /= parentGlobalScale.z;

			val.localScale = newScale;
		}
	}
}

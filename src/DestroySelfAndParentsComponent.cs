/*
 * Walks up from this object to the root of its hierarchy and destroys that root, which takes this
 * object and every other branch under the root with it.
 */
using UnityEngine;

public class DestroySelfAndParentsComponent : BaseMonoBehaviour
{
	public DestroySelfAndParentsComponent()
	{}
	
	public void DestroySelfAndParents()
	{
		GameObject iterateParent = this.gameObject;
		Transform nullableParentTransform;
		do
		{
			nullableParentTransform = iterateParent.transform.parent;
			if(nullableParentTransform != null)
			{
				iterateParent = nullableParentTransform.gameObject;
			}
		}
		while(nullableParentTransform != null);
		
        Destroy ( iterateParent );
	}
}

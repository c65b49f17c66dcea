using UnityEngine;

public class DestroySelfAndParentsComponent : BaseMonoBehaviour
{
	public DestroySelfAndParentsComponent()
	{}
	
	/// <summary>
	/// Climbs to the root of the hierarchy and destroys it, which removes the root and every
	/// descendant.
	/// </summary>
	public void DestroySelfAndParents()
	{
		GameObject debugParent = this.gameObject;
		Transform nullableParentTransform;
		do
		{
			nullableParentTransform = debugParent.transform.parent;
			if(nullableParentTransform != null)
			{
				debugParent = nullableParentTransform.gameObject;
			}
		}
		while(nullableParentTransform != null);
		
        Destroy ( debugParent );
	}
}

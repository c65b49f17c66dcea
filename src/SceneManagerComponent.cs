/*
 * Holds inspector-set references to four scene-level managers and has no behaviour of its own.
 */
using UnityEngine;

public class SceneManagerComponent : MonoBehaviour
{
	public EndingWordAnimator linkedEndingWordAnimator = null;
	public LevelProgressManager linkedLevelProgressManager = null;
	public SceneWordTreeDataManagerComponent linkedSceneWordTreeDataManagerComponent = null;
	public BoundingConditionsManager linkedBoundingConditionsManager = null;
}

/*
 * Scrolls a set of child ListItem objects along one axis by moving a generated parent transform,
 * and can snap items into place through an optional ListSnapper. Every frame, Update polls input.
 * A mouse press whose raycast hits this list's own collider enters SCROLLING, and each later frame
 * applies only the change in drag offset since the previous frame. On release, a snappable list
 * with a current item snaps back to it (SNAPPING); otherwise the list goes IDLE. Snapper events
 * feed back in: an entered item becomes current and snapping restarts, and a finished snap returns
 * to IDLE and reports the item's index. Every state change goes through ChangeState, so
 * OnStateChange listeners see each one.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// The collider is what the press raycast must hit; the rigidbody is made kinematic and fully
/// frozen in Start, so physics never moves the list.
/// </summary>
[RequireComponent(
    typeof(BoxCollider))]
[RequireComponent(
    typeof(Rigidbody))]
public class ScrollableList : MonoBehaviour
{
    /// <summary>
    /// Must be subscribed before Start runs. If any listener exists at that point, it is raised
    /// instead of the default scroll to the first item.
    /// </summary>
    public event Action OnListInitialized;
    // PRIVATE CONTSTANTS
    private const float SCROLL_SPEED = 1.0f;
    // momentum
    private const bool USE_MOMENTUM = true;
    /// <summary>
    /// Time in seconds over which updateMomentumScrolling lerps the stored speed down to zero.
    /// </summary>
    private const float inertiaDuration = 1.0f; // duration to stop after mouse is let go.
    /// <summary>
    /// Momentum is the total drag offset times this value; for example, a drag of 0.4 world units
    /// gives a speed of 2.0.
    /// </summary>
    private const float MOMENTUM_SPEED_MULTIPLIER = 5;
    private const bool ALLOW_BYPASS_SNAP_MOMENTUM = true;
    private const float BYPASS_SNAP_MOMENTUM_SPEED_THRESHOLD = 5.0f;
    // direction of list
    public ListDirection direction;

    /// <summary>
    /// When null, the list scrolls freely, and both ScrollToObject and SnapToObject do nothing.
    /// </summary>
    public ListSnapper listSnapper;
    // EDITOR FIELDS
    public int startingIndex;

    // GENERAL FIELDS
    List<Transform> chunks;
    /// <summary>
    /// Scrolling only ever moves this transform; the items keep their local positions under it.
    /// </summary>
    Transform chunkParent;
    /// <summary>
    /// World-space point of the press that started the current drag; it is reset to zero on
    /// release.
    /// </summary>
    private Vector3 startMousePos = Vector3.zero;
    /// <summary>
    /// Drag offset already applied during this drag, so each frame translates only the difference.
    /// </summary>
    private float prevDx = 0.0f;
    // State
    private ScrollState currentState;
    // How much the mouse needs to move for the button press to get cancelled, and the button gets disabled
    public float btnDisableDx = 1.0f;
    // current item that as been either scrolled to or snapped to
    ListItem currentSnappedItem;


    /// <summary>
    /// True only between a press that hit this list and the following release, so releases that
    /// started elsewhere are ignored.
    /// </summary>
    bool isHandlingMouseUp = false;
    float momentumSpeed; // Momentum calculated during last down-and-drag of list
    float timeMomentumMovementStarted; // When was mouse released and momentum began		

    public event Action<ScrollState> OnStateChange;
    public bool IsSnappableList
    {
        get
        {
            return listSnapper != null;
        }
    }
    public int CurrentIndex
    {
        get
        {
            // Gives -1 if the current item is not among the chunks. Before any item has become
            // current, currentSnappedItem is null and this getter throws.
            return chunks.IndexOf(currentSnappedItem.transform);
        }
    }
    public int Length
    {
        get
        {
            return chunks.Count;
        }
    }
    public event Action<int> OnScrolledToItem;
    void Start()
    {
        rigidbody.isKinematic = true;
        rigidbody.useGravity = false;
        rigidbody.constraints = RigidbodyConstraints.FreezeAll;
        InitializeList();
    }

    void Update()
    {

        ListenForInput();

        // The offset is computed every frame but is only used while SCROLLING.
        Vector3 currentMousePosInWorld = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        float dx;
        if (direction == ListDirection.HORIZONTAL)
        {
            dx = currentMousePosInWorld.x - startMousePos.x;
        }
        else
        {
            dx = currentMousePosInWorld.y - startMousePos.y;
        }
        dx *= SCROLL_SPEED;
        if (currentState == ScrollState.SCROLLING)
        {

            // Example: press at x=2, then frames at x=2.3 and x=2.5 give dx values 0.3 and 0.5, so
            // the translations are 0.3 and then 0.2, which adds up to the whole drag of 0.5.
            float differenceInDx = dx - prevDx;
            TranslateChunks(differenceInDx);

            prevDx = dx;
            // Momentum stores the total drag offset so far, not a per-frame velocity.
            updateMomentum(dx);
        }
        // Momentum movement runs only while IDLE, so it never competes with a drag or a snap.
        if (currentState == ScrollState.IDLE && Math.Abs(momentumSpeed) > 0.0f)
        {
            updateMomentumScrolling();
        }
    }
    public void EDITOR_MoveToIndex(int index)
    {
    }
    /// <summary>
    /// Moves the list at once, by the axis distance between the snapper and the object, so the
    /// object lines up with the snapper. It does not animate, change state, or change the current
    /// item, and it ignores objects that are not list items.
    /// </summary>
    public void SnapToObject(GameObject gameObj)
    {
        if (IsSnappableList)
        {
            if (chunks.Contains(gameObj.transform))
            {
                float difference = 0;
                if (direction == ListDirection.HORIZONTAL)
                {
                    difference = listSnapper.transform.position.x - gameObj.transform.position.x;
                }
                else
                {
                    difference = listSnapper.transform.position.y - gameObj.transform.position.y;
                }
                TranslateChunks(difference);
            }
        }
    }
    /// <summary>
    /// Indices outside 0..Length-1 are ignored.
    /// </summary>
    public void ScrollToItemAtIndex(int index)
    {
        if (IsIndexInBounds(index))
        {
            GameObject gameObj = chunks[index].gameObject;
            ScrollToObject(gameObj);
        }
    }
    /// <summary>
    /// Enters SNAPPING, which blocks input in ListenForInput until the snapper raises
    /// OnFinishedSnapping. Objects without a ListItem, and lists without a snapper, are ignored.
    /// Instance IDs are compared so that scrolling again to the current item does not replay its
    /// animations.
    /// </summary>
    public void ScrollToObject(GameObject gameObj)
    {
        ListItem listItem = gameObj.GetComponent<ListItem>();
        if (listItem != null && IsSnappableList)
        {
            ChangeState(ScrollState.SNAPPING);

            // animate items that are off screen
            if (currentSnappedItem == null)
            {
                currentSnappedItem = listItem;
                currentSnappedItem.PlayAnimIn();
            }
            else if (currentSnappedItem.GetInstanceID() != listItem.GetInstanceID())
            {
                currentSnappedItem.PlayAnimOut();
                currentSnappedItem = listItem;
                currentSnappedItem.PlayAnimIn();
            }

            // The snapper moves chunkParent; ScrollableList itself does no translation here.
            listSnapper.SnapListItems(listItem.gameObject, chunkParent, direction);
        }
    }
    void InitializeList()
    {
        //create an empty to act as the parent for this list of items. Gives us room to move the group
        GameObject emptyObj = new GameObject("ChunkMover");
        emptyObj.transform.parent = this.transform;
        chunkParent = emptyObj.transform;

        // Form a list of the children
        chunks = new List<Transform>();
        // Only direct children that carry a ListItem are collected. Other children stay under this
        // transform and do not scroll.
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            ListItem listItem = child.GetComponent<ListItem>();
            if (listItem != null)
            {
                chunks.Add(child);
            }

        }
        // Reparenting is done in a second loop because moving children during the GetChild index
        // loop would shift the remaining indices.
        foreach (Transform child in chunks)
        {
            child.parent = chunkParent;
        }
        // INIT sort depending on direction x or y
        if (direction == ListDirection.HORIZONTAL)
        {
            // Sorting by position makes list indices follow spatial order along the chosen axis.
            chunks.Sort(new HorizontalCompare());
        }
        else
        {
            chunks.Sort(new VerticalCompare());
        }

        if (IsSnappableList)
        {
            listSnapper.OnItemEntered += HandleSnapperOnItemEntered;
            listSnapper.OnFinishedSnapping += this.HandleSnapperOnFinishedSnapping;
        }
        // With no initialization listener and at least one item, the list scrolls to the first
        // sorted item. On a list without a snapper this has no effect.
        if (OnListInitialized != null)
        {
            OnListInitialized();
        }
        else if (chunks.Count > 0)
        {
            ScrollToObject(chunks[0].gameObject);
        }
    }

    bool IsIndexInBounds(int index)
    {
        // True exactly for 0 through Count-1; an empty list rejects every index.
        return index > -1 && chunks.Count > 0 && index < chunks.Count;
    }

    void HandleSnapperOnFinishedSnapping(object sender, EventArgs e)
    {
        // The snapper passes the item's GameObject as sender; IndexOf returns -1 if that object is
        // not one of the chunks.
        GameObject obj = sender as GameObject;
        ChangeState(ScrollState.IDLE);
        int currentIndex = chunks.IndexOf(obj.transform);
        if(OnScrolledToItem != null)
        {
            OnScrolledToItem(currentIndex);
        }
    }
    void HandleSnapperOnItemEntered(object sender, EventArgs e)
    {
        GameObject obj = sender as GameObject;
        ScrollToObject(obj);
    }
    void ListenForInput()
    {
        // While snapping, both presses and releases are ignored.
        if (currentState != ScrollState.SNAPPING)
        {
            if (Input.GetMouseButtonDown(0))
            {
                // Get Mouse Pos in World

                Vector3 worldPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                Ray ray =  Camera.main.ScreenPointToRay(Input.mousePosition);
                // All hits along the ray are checked, so other colliders in front do not stop a
                // press on this list. Only a hit whose ScrollableList is this instance starts a
                // drag.
                RaycastHit[] hits = Physics.RaycastAll(ray);
                foreach (var hit in hits)
                {
                    var hitObject = hit.transform.gameObject;
                    ScrollableList list = hitObject.GetComponent<ScrollableList>();
                    if (list != null)
                    {
                        if(list.GetInstanceID() == this.GetInstanceID())
                        {
                            startMousePos = worldPoint;
                            prevDx = 0;

                            ChangeState(ScrollState.SCROLLING);
                            isHandlingMouseUp = true;
                            break;
                        }
                    }
                }
            }

            // Only the release that ends a press on this list runs this block.
            if (Input.GetMouseButtonUp(0) && isHandlingMouseUp)
            {
                isHandlingMouseUp = false;
                startMousePos = Vector3.zero;
                prevDx = 0;
                // A snappable list with a current item snaps back to it; that item may have
                // changed during the drag through OnItemEntered. Otherwise the list goes IDLE and
                // records the time that momentum timing starts from.
                if (IsSnappableList && currentSnappedItem != null)
                {
                    ScrollToObject(currentSnappedItem.gameObject);
                    stopMomentum();
                }
                else
                {
                    ChangeState(ScrollState.IDLE);
                    timeMomentumMovementStarted = Time.time;
                }
                stopMomentum();


            }
        }
    }

    /// <summary>
    /// Listeners are notified on every call, even when the new state equals the old one.
    /// </summary>
    private void ChangeState(ScrollState newState)
    {
        currentState = newState;
        if (this.OnStateChange != null)
        {
            OnStateChange(newState);
        }
    }
    /// <summary>
    /// Translate newPosition along either x or y direction depending on "direction"
    /// </summary>
    /// <param name="dx">The delta amount in y or x position</param>
    private void TranslateChunks(float dx)
    {
        Vector3 translation = chunkParent.localPosition;
        if (direction == ListDirection.HORIZONTAL)
        {
            translation.x += dx;
        }
        else
        {
            translation.y += dx;
        }
        chunkParent.localPosition = translation;
    }
    #region EXPERIMENTAL
    void updateMomentum(float newMomentumSpeed)
    {
        momentumSpeed = newMomentumSpeed;
        momentumSpeed *= MOMENTUM_SPEED_MULTIPLIER;
    }
    void stopMomentum()
    {
        momentumSpeed = 0;
    }
    void updateMomentumScrolling()
    {
        if (currentState == ScrollState.IDLE)
        {
            if (Math.Abs(momentumSpeed) > 0)
            {
                //calculate how far along we are in the inertia
                var d = (Time.time - timeMomentumMovementStarted) / inertiaDuration;

                //lerp from our current speed to 0 according to 'd' above
                float newSpeed = Mathf.Lerp(momentumSpeed, 0, d);

                float translation = newSpeed * Time.deltaTime;
                translation *= SCROLL_SPEED;
                TranslateChunks(translation);

                prevDx = translation;
                if (d >= 1)
                {
                    stopMomentum();
                }
            }
        }



    }
    #endregion
}

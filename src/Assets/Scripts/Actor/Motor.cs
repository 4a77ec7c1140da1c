/*
 * Drives a character's movement and turning. Callers set a planar move target, either directly or
 * as a waypoint path that can be planned on the NavMesh, choose a rotation mode (face the
 * velocity, turn to a fixed target, or track a Transform), and start jumps; each step turns those
 * requests into velocities. Every FixedUpdate first raycasts for ground, which sets isGrounded,
 * the ground normal and groundPlaneRotation, and UpdateMove and UpdateRotation then read those to
 * tilt movement onto slopes and apply gravity. Movement and rotation both ease a current velocity
 * toward a target velocity with MoveTowards, with arrival deceleration and an overshoot cap near
 * the goal. With useRootMotion, move and rotation run in Update instead, planar velocity feeds
 * Animator parameters, and OnAnimatorMove applies the animated position.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(CapsuleCollider))]
public class Motor : MonoBehaviour {
    #region Constants

    /// <summary>
    /// Size of the ring buffer behind LastVelocity and AverageVelocity. UpdateMove writes one
    /// sample per call, so with a 0.02 s step the buffer covers 0.6 s.
    /// </summary>
    private const int lastVelocitiesLength = 30;
    /// <summary>
    /// Height above a requested waypoint from which MapWaypointToGround casts down, so a point
    /// lying up to 1.5 below a surface still lands on that surface.
    /// </summary>
    private const float waypointOffset = 1.5f;
    /// <summary>
    /// Remaining distance below which CalculateWaypointVelocity sets both speeds to zero for a
    /// precise final arrival.
    /// </summary>
    private const float preciseWaypointArrivalBuffer = 0.01f;
    /// <summary>
    /// Arrival tolerances for intermediate waypoints, and for the last one when precise arrival is
    /// off: within 0.2 horizontally and 2 vertically, so a height difference of up to 2 still
    /// counts as reached.
    /// </summary>
    private const float horizontalWaypointBuffer = 0.2f;
    private const float verticalWaypointBuffer = 2f;
    /// <summary>
    /// Tighter horizontal tolerance, used only for the final waypoint when
    /// usePreciseWaypointArrival is set; the vertical tolerance stays at 2.
    /// </summary>
    private const float preciseHorizontalWaypointBuffer = 0.075f;
    private const float preciseVerticalWaypointBuffer = 2f;
    /// <summary>
    /// Minimum planar speed for velocity facing. Below it, UpdateRotation stops setting a new
    /// facing instead of looking along a near-zero vector.
    /// </summary>
    private const float rotateBuffer = 0.01f;
    private const float velocityOrientationBuffer = 0.01f;
    /// <summary>
    /// Angle in degrees under which IsLookingAtTarget treats body and head as aligned. Start also
    /// uses it as the margin when clamping groundOffset.
    /// </summary>
    private const float lookAtTargetBuffer = 0.1f;

    #endregion //Constants

    #region Enums

    /// <summary>
    /// FollowWaypoints makes UpdateMove recompute targetPlanarVelocity from the waypoints array
    /// every step. Normal leaves the target as Move or StopMoving set it.
    /// </summary>
    private enum MoveState {
        Normal,
        FollowWaypoints
    }

    /// <summary>
    /// In Normal, the body either faces its velocity (orientToVelocity) or keeps the rate set by
    /// Rotate. RotateToTarget ends itself once aligned. TrackTarget recomputes its goal from
    /// trackingTarget every step.
    /// </summary>
    private enum RotateState {
        Normal,
        RotateToTarget,
        TrackTarget
    }

    #endregion //Enums

    #region Events

    /// <summary>
    /// MovingToWaypoint fires when a non-empty path is accepted. ArrivedAtWaypoint fires after the
    /// state is already reset to Normal, so a handler may start a new path and UpdateMove follows
    /// it in the same step.
    /// </summary>
    public event System.Action MovingToWaypoint;
    public event System.Action ArrivedAtWaypoint;
    public event System.Action<Quaternion> RotatingToTarget;
    public event System.Action RotatedToTarget;
    public event System.Action<Transform> Tracking;
    public event System.Action StoppedTracking;
    /// <summary>
    /// GroundCast reports the first ray of each ground check that isn't skipped for rising, and its
    /// RaycastHit is the default value when nothing was hit. Grounded fires only when isGrounded
    /// actually changes.
    /// </summary>
    public event System.Action<bool, RaycastHit> GroundCast;
    public event System.Action<bool> Grounded;

    #endregion //Events

    #region Properties

    public Rigidbody Rigidbody {
        get { return rigidbody; }
    }

    public CapsuleCollider CapsuleCollider {
        get { return capsuleCollider; }
    }

    public NavMeshAgent NavMeshAgent {
        get { return navMeshAgent; }
    }

    public Vector3 CurrentVelocity {
        get { return currentVelocity; }
    }

    public Vector3 TargetVelocity {
        get { return targetPlanarVelocity; }
    }

    /// <summary>
    /// Returns the sample most recently written by UpdateLastVelocity. That sample is recorded
    /// before currentVelocity is recomputed, so after a step this is the previous step's velocity.
    /// </summary>
    public Vector3 LastVelocity
    {
        get
        {
            Vector3 velocity = Vector3.zero;

            if (lastVelocities.Length > 0)
            {
                velocity = lastVelocities[lastVelocityIndex];
            }

            return velocity;
        }
    }

    /// <summary>
    /// Plain mean over all 30 slots. Slots not yet written hold zero, so soon after Awake the
    /// average is pulled toward zero. Example: 3 samples of (3,0,0) and 27 zeros average to
    /// (0.3,0,0).
    /// </summary>
    public Vector3 AverageVelocity
    {
        get
        {
            Vector3 velocity = Vector3.zero;

            if (lastVelocities.Length > 0)
            {
                for (int i = 0; i < lastVelocities.Length; i++)
                {
                    velocity += lastVelocities[i];
                }

                velocity /= lastVelocities.Length;
            }

            return velocity;
        }
    }

    public Vector2 PlanarVelocity {
        get { return planarVelocity; }
    }

    public float VerticalVelocity {
        get { return verticalVelocity; }
        set { verticalVelocity = value; }
    }

    public float GravityModifier
    {
        get { return gravityModifier; }
        set { gravityModifier = value; }
    }

    public float BodyAngle {
        get { return transform.localEulerAngles.y; }
    }

    /// <summary>
    /// Local head pitch as Unity reports it, in 0..360, so a pitch of -10 reads as 350.
    /// </summary>
    public float HeadAngle {
        get {
            if (head != null) {
                return head.localEulerAngles.x;
            }

            return 0f;
        }
    }

    public Vector2 CurrentRotateVelocity {
        get { return rotateVelocity; }
        set { rotateVelocity = value; }
    }

    public Vector2 TargetRotateVelocity {
        get { return targetRotateVelocity; }
        set { targetRotateVelocity = value; }
    }

    public Vector3 RotateOffset {
        get { return rotateOffset; }
        set { rotateOffset = value; }
    }

    /// <summary>
    /// Compares squared magnitudes against 0.1 squared, which avoids a square root. Vertical speed
    /// counts too, so a falling actor also reads as moving.
    /// </summary>
    public bool IsMoving {
        get {
            return currentVelocity.sqrMagnitude > (0.1f * 0.1f);
        }
    }

    /// <summary>
    /// Threshold of 0.1 degrees per second, applied to the combined body yaw and head pitch rates.
    /// </summary>
    public bool IsRotating {
        get {
            return rotateVelocity.sqrMagnitude > (0.1f * 0.1f);
        }
    }

    public bool IsGrounded
    {
        get { return isGrounded; }
    }

    public bool IsTracking {
        get {
            return trackingTarget != null;
        }
    }

    public Transform TrackingTarget {
        get {
            return trackingTarget;
        }
    }

    /// <summary>
    /// True while a path array is stored. UpdateMove sets waypoints to null only when the path ends
    /// by arrival or stop distance.
    /// </summary>
    public bool IsNavigatingToWaypoint {
        get {
            return (waypoints != null) && (waypoints.Length > 0);
        }
    }

    public Vector3[] Waypoints {
        get { return waypoints; }
    }

    #endregion //Properties

    //Components
    private MoveState moveState;
    private RotateState rotateState;
    private new Rigidbody rigidbody;
    private NavMeshAgent navMeshAgent;
    private CapsuleCollider capsuleCollider;
    /// <summary>
    /// Step length shared by the move, rotation and ground-snap code. Update sets it to the frame
    /// time and FixedUpdate sets it to the fixed step, each before that code runs.
    /// </summary>
    private float deltaTime;

    [Header("Head")]
    public float minHeadTurnDegree = -90f;
    public float maxHeadTurnDegree = 90f;
    public Transform head;
    public Transform headPivot;

    //Movement
    [Header("Movement")]
    public float moveSpeed = 5f;
    public bool useMoveAcceleration = true;
    public float moveAcceleration = 10f;
    [Range(0f, 360f)]
    public float velocityConstraintAngle = 360f;
    /// <summary>
    /// World-space velocity, rebuilt each step from the planar and vertical parts and then tilted
    /// onto the ground.
    /// </summary>
    private Vector3 currentVelocity;
    /// <summary>
    /// Velocity in the ground plane, with x along the ground's right axis and y along the ground's
    /// forward axis.
    /// </summary>
    private Vector2 planarVelocity;
    private Vector2 targetPlanarVelocity;
    private Vector3[] lastVelocities;
    private int lastVelocityIndex;
    /// <summary>
    /// Set in UpdateMove when the cone check zeroed the planar velocity. UpdateRotation then faces
    /// targetPlanarVelocity instead.
    /// </summary>
    private bool isVelocityConstrained;
    public bool usePreciseWaypointArrival = true;
    public bool useWaypointArrivalDeceleration = true;
    /// <summary>
    /// On the final waypoint, speed is capped at the remaining distance divided by this value.
    /// Example: 1 unit left / 0.2 = 5.
    /// </summary>
    public float waypointArrivalDeceleration = 0.2f;
    private Vector3[] waypoints;
    private int waypointIndex;
    /// <summary>
    /// When above zero, movement ends once the actor is within this 3D distance of the last
    /// waypoint. Zero disables the check.
    /// </summary>
    private float stopDistance;
    
    //Rotation
    [Header("Rotation")]
    public float rotateSpeed = 360f;
    public bool useRotateAcceleration = true;
    public float rotateAcceleration = 720f;
    /// <summary>
    /// Current turn rates in degrees per second: x is body yaw and y is head pitch.
    /// </summary>
    private Vector2 rotateVelocity;
    private Vector2 targetRotateVelocity;
    public bool orientToVelocity = true;
    private Quaternion initialRotation;
    /// <summary>
    /// Yaw-only goal for the body. headRotateTarget holds a pitch-only goal for the head's local
    /// rotation.
    /// </summary>
    private Quaternion rotateTarget;
    private Quaternion headRotateTarget;
    /// <summary>
    /// Offset added to the tracked Transform's position when the tracking goal is recomputed.
    /// </summary>
    private Vector3 rotateOffset;
    private Timer rotateTimer;
    public bool useRotateArrivalDeceleration = true;
    public float rotateArrivalDeceleration = 0.2f;
    private Transform trackingTarget;
    private bool stopTrackingOnSight;
    /// <summary>
    /// Ends a RotateToTarget when its Update reports done, even if alignment is never reached. It
    /// is reset every time a RotateToTarget starts.
    /// </summary>
    private Timer rotateFailsafeTimer = new Timer(8f);

    //Ground
    [Header("Ground")]
    public float groundOffset = 0.1f;
    public float groundCheckRange = 0.2f;
    /// <summary>
    /// The ray starts this far above the capsule bottom and is lengthened by the same amount, so
    /// ground slightly above the feet is still hit.
    /// </summary>
    public float groundCheckBuffer = 0.2f;
    public LayerMask groundLayers = ~0;
    public float slopeLimit = 45f;
    /// <summary>
    /// Snap divisor: each step moves toward the ground hit by (gap / groundSnap) * deltaTime.
    /// </summary>
    public float groundSnap = 0.1f;
    private bool isGrounded = true;
    /// <summary>
    /// Rotation applied to the travel direction before the body faces it. Set by OrientToVelocity.
    /// </summary>
    private Quaternion velocityOrientation;
    private float groundCheckDistance;
    private Vector3 groundCheckOffset;
    private Vector3 groundNormal;
    /// <summary>
    /// Rotation from world up to the current ground normal; identity while airborne.
    /// </summary>
    private Quaternion groundPlaneRotation;

    //Air
    [Header("Air")]
    public float gravity = 9.81f;
    private float gravityModifier = 1f;
    /// <summary>
    /// Caps vertical speed in both directions while airborne.
    /// </summary>
    public float terminalVelocity = 10f;
    private float verticalVelocity;

    [Header("Root Motion")]
    public bool useRootMotion;
    public Animator animator;
    public string hSpeedName = "HSpeed";
    public string vSpeedName = "VSpeed";
    /// <summary>
    /// Damping time passed to Animator.SetFloat for the speed parameters.
    /// </summary>
    public float dampTime = 0.02f;
    private Vector3 previousRootPosition;
    private Vector3 rootMotionVelocity;

    #region Unity Functions

    #region MonoBehaviour

    /// <summary>
    /// Allocates the velocity history before any update reads it and caches the components. A
    /// missing NavMeshAgent stays null.
    /// </summary>
    private void Awake () {
        lastVelocities = new Vector3[lastVelocitiesLength];
        rotateTimer = new Timer();

        rigidbody = GetComponent<Rigidbody>();
        navMeshAgent = GetComponent<NavMeshAgent>();
        capsuleCollider = GetComponent<CapsuleCollider>();
    }
	
    private void Start () {
	    if(rigidbody)
        {
            InitializeRigidbody();
        }

        if(navMeshAgent)
        {
            InitializeNavMeshAgent();
        }

        if(groundOffset >= groundCheckRange)
        {
            Debug.LogError("Ground Offset must be less than Ground Check Range! Adjusting value...");
            // Keeps groundOffset between zero and groundCheckRange minus 0.1. Example: range 0.2
            // and offset 0.3 gives 0.1.
            groundOffset = Mathf.Clamp(groundOffset, 0f, groundCheckRange - lookAtTargetBuffer);
        }

        if(capsuleCollider != null)
        {
            //Cut off capsule collider so it doesn't pop the character up
            capsuleCollider.height -= groundOffset;
            // Raising the center by half the cut keeps the top fixed and lifts the bottom by
            // groundOffset. Example: height 2, center y 1 and offset 0.1 give height 1.9 and
            // center 1.05, so the bottom is at 0.1 and the top stays at 2.
            Vector3 center = capsuleCollider.center;
            center.y += groundOffset * 0.5f;
            capsuleCollider.center = center;
        }

        // The result is the capsule bottom plus groundCheckBuffer, relative to the transform
        // position. With the example above and a buffer of 0.2, that is y 0.3, and the 0.4 ray
        // reaches down to y -0.1.
        groundCheckOffset = Vector3.zero;

        if(capsuleCollider != null)
        {
            groundCheckOffset += capsuleCollider.center;
            groundCheckOffset.y -= capsuleCollider.height * 0.5f;
        }

        groundCheckOffset.y += groundCheckBuffer;

        groundCheckDistance = groundCheckRange + groundCheckBuffer;

        if(animator != null)
        {
            previousRootPosition = animator.rootPosition;
        }
    }

    /// <summary>
    /// Clears vertical and rigidbody velocity so a re-enabled actor doesn't resume with a stored
    /// fall or jump speed. planarVelocity is left unchanged.
    /// </summary>
    private void OnDisable()
    {
        verticalVelocity = 0f;

        if(rigidbody)
        {
            rigidbody.velocity = Vector3.zero;
        }
    }

    /// <summary>
    /// UpdateMove applies gravity itself and rotation goes only through MoveRotation, so physics
    /// must not add its own gravity or spin.
    /// </summary>
    private void InitializeRigidbody()
    {
        rigidbody.isKinematic = false;
        rigidbody.freezeRotation = true;
        rigidbody.useGravity = false;
    }

    /// <summary>
    /// The agent only plans paths and mirrors the motor's velocity and position. It must not move
    /// or rotate the transform itself.
    /// </summary>
    private void InitializeNavMeshAgent()
    {
        navMeshAgent.enabled = true;
        navMeshAgent.updatePosition = false;
        navMeshAgent.updateRotation = false;
    }

    /// <summary>
    /// Requires a head Transform.
    /// </summary>
    public void ResetHead()
    {
        head.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// Teleports the actor. The agent is toggled off and on before its simulated position is set to
    /// the new place.
    /// </summary>
    public void SetPosition(Vector3 position)
    {
        transform.position = position;

        if(navMeshAgent != null)
        {
            ResetNavMeshAgent();
            navMeshAgent.nextPosition = position;
        }
    }

    /// <summary>
    /// Keeps the head's current local pitch, read as a 0..360 euler value.
    /// </summary>
    public void SetRotation(float angle)
    {
        float headAngle = head != null ? head.localEulerAngles.x : 0f;
        SetRotation(angle, headAngle);
    }

    public void SetRotation(float bodyAngle, float headAngle)
    {
        transform.localRotation = Quaternion.Euler(0f, bodyAngle, 0f);

        if(head != null)
        {
            head.localRotation = Quaternion.Euler(headAngle, 0f, 0f);
        }
    }

    /// <summary>
    /// Only root-motion mode moves in Update, which keeps motion in step with the Animator. A
    /// timeScale of zero skips all work while paused.
    /// </summary>
    private void Update()
    {
        if(Mathf.Approximately(Time.timeScale, 0f))
        {
            return;
        }

        deltaTime = Time.deltaTime;

        if (useRootMotion)
        {
            UpdateMove();
            UpdateRotation();
        }
    }

    /// <summary>
    /// Ground detection always runs here, before movement, so UpdateMove and UpdateRotation see
    /// this step's isGrounded and ground tilt. In root-motion mode they see the values from the
    /// latest fixed step.
    /// </summary>
    private void FixedUpdate()
    {
        if(Mathf.Approximately(Time.timeScale, 0f))
        {
            return;
        }

        deltaTime = Time.fixedDeltaTime;

        UpdatedGrounded();

        if (!useRootMotion)
        {
            UpdateMove();
            UpdateRotation();
        }
    }

    #endregion //MonoBehaviour

    /// <summary>
    /// A rising actor skips the ray entirely, so a jump isn't cancelled at takeoff by ground that
    /// is still under the feet.
    /// </summary>
    private void UpdatedGrounded() {
        //Record Current Grounded
        bool previousGrounded = isGrounded;

        //Reset Grounded
        if (verticalVelocity > 0f) {
            isGrounded = false;
            groundNormal = Vector3.up;
            groundPlaneRotation = Quaternion.identity;

            if (previousGrounded != isGrounded) {
                if (Grounded != null) {
                    Grounded(isGrounded);
                }
            }
        }
        else {
            // isGrounded is cleared and rebuilt from the ray. The hit must be a non-trigger
            // collider whose normal is less than slopeLimit from up. Example: with slopeLimit 45,
            // a 30 degree ramp counts as ground and a 50 degree one doesn't.
            isGrounded = false;

            //Ground Cast
            Vector3 groundCastOrigin = transform.position + groundCheckOffset;

            RaycastHit hit;
            // Casts straight down from groundCheckOffset above the position, for
            // groundCheckDistance (0.4 with the defaults).
            bool hitGround = Physics.Raycast(groundCastOrigin, -Vector3.up, out hit, groundCheckDistance, groundLayers);

            if (hitGround) {
                float angle = Vector3.Angle(hit.normal, Vector3.up);

                if (!hit.collider.isTrigger && angle < slopeLimit) {
                    isGrounded = true;
                }
            }

            if (GroundCast != null) {
                GroundCast(hitGround, hit);
            }

            // try another cast, this one twice as far, if we aren't on the ground.
            // this should hopefully allow us to stay grounded if coming down from
            // some sort of small jump.
            if (previousGrounded != isGrounded) {
                // The second cast runs only on the step where the actor would go from grounded to
                // airborne. It uses twice the distance (0.8 with the defaults), and its hit
                // replaces the first one for the snap below.
                if (!isGrounded) {
                    groundCastOrigin = transform.position + groundCheckOffset;

                    hitGround = Physics.Raycast(groundCastOrigin, -Vector3.up, out hit, groundCheckDistance * 2f, groundLayers);

                    if (hitGround) {
                        float angle = Vector3.Angle(hit.normal, Vector3.up);

                        if (!hit.collider.isTrigger && angle < slopeLimit) {
                            isGrounded = true;
                        }
                    }
                }

                // Re-checked after the second cast so Grounded fires only when the state really
                // changed.
                if (previousGrounded != isGrounded) {
                    if (Grounded != null) {
                        Grounded(isGrounded);
                    }
                }
            }

            //Ground Snap
            if (isGrounded) {
                Vector3 oldGroundedPosition = transform.position;

                //Calculate distance between "ground point" (where feet should be), and character position
                float distance = Mathf.Abs(oldGroundedPosition.y - hit.point.y);

                //Calculate portion of the distance based on the ground snap value
                float portion = distance / groundSnap;

                //Assign new position to character
                Vector3 newGroundedPosition = oldGroundedPosition;
                // The snap speed scales with the gap. Example: a gap of 0.05 and groundSnap 0.1
                // give 0.5 per second, so 0.01 in a 0.02 s step. MoveTowards never moves past the
                // hit point.
                newGroundedPosition.y = Mathf.MoveTowards(oldGroundedPosition.y, hit.point.y, portion * deltaTime);
                transform.position = newGroundedPosition;

                //Align normal
                if (groundNormal != hit.normal) {
                    groundNormal = hit.normal;
                    groundPlaneRotation = Quaternion.FromToRotation(Vector3.up, hit.normal);
                }
            }
            else {
                groundNormal = Vector3.up;
                groundPlaneRotation = Quaternion.identity;
            }
        }
    }

    /// <summary>
    /// Runs once per step and records the history first, so the history holds the velocity from
    /// before this step's update.
    /// </summary>
    private void UpdateMove()
    {
        UpdateLastVelocity();

        switch (moveState)
        {
            case MoveState.Normal:
                break;
            case MoveState.FollowWaypoints:
                //Calculate planar velocity to waypoint
                Vector3 delta = waypoints[waypointIndex] - transform.position;
                Vector2 deltaVector2 = new Vector2(delta.x, delta.z);
                float horizontalDistanceToWaypoint = deltaVector2.magnitude;
                float verticalDistanceToWaypoint = Mathf.Abs(delta.y);

                // The stop-distance test applies only on the last waypoint and uses full 3D
                // distance. Example: stopDistance 1 ends the path once within 1 unit of the final
                // point, before any arrival buffer is reached.
                if((stopDistance > 0f) && (waypointIndex == (waypoints.Length - 1)) && (delta.sqrMagnitude <= (stopDistance * stopDistance)))
                {
                    targetPlanarVelocity = Vector2.zero;
                    waypoints = null;
                    StopMoving();
                    moveState = MoveState.Normal;

                    if (ArrivedAtWaypoint != null)
                    {
                        ArrivedAtWaypoint();
                    }

                    // An ArrivedAtWaypoint handler may start a new path, which sets moveState back
                    // to FollowWaypoints. Only when it didn't does the switch end here; otherwise
                    // the new path's velocity is computed below.
                    if (moveState == MoveState.Normal)
                    {
                        break;
                    }
                }
                else
                {
                    // Precise arrival applies only to the final waypoint. Intermediate waypoints
                    // always use the 0.2 horizontal buffer.
                    bool preciseArrival = usePreciseWaypointArrival && (waypointIndex == (waypoints.Length - 1));

                    //If we've reached our waypoint
                    if ((!preciseArrival && (horizontalDistanceToWaypoint <= horizontalWaypointBuffer && verticalDistanceToWaypoint <= verticalWaypointBuffer)) ||
                        (preciseArrival && (horizontalDistanceToWaypoint <= preciseHorizontalWaypointBuffer && verticalDistanceToWaypoint <= preciseVerticalWaypointBuffer)))
                    {
                        //Move to next waypoint
                        waypointIndex++;

                        //If we've reached our destination, reset things
                        if (waypointIndex >= waypoints.Length)
                        {
                            // Moving past the last index ends the path. Clearing waypoints also
                            // makes IsNavigatingToWaypoint false.
                            targetPlanarVelocity = Vector2.zero;
                            waypoints = null;
                            StopMoving();
                            moveState = MoveState.Normal;

                            if (ArrivedAtWaypoint != null)
                            {
                                ArrivedAtWaypoint();
                            }

                            // Same handler check as in the stop-distance branch.
                            if (moveState == MoveState.Normal)
                            {
                                break;
                            }
                        }
                    }
                }

                //Calculate planar velocities
                CalculateWaypointVelocity();

                break;
        }

        //Acceleration
        if (useMoveAcceleration)
        {
            // Eases toward the target at moveAcceleration units per second per second. Example: 10
            // with a 0.02 s step changes velocity by 0.2 per step, so going from 0 to 5 takes 25
            // steps.
            planarVelocity = Vector2.MoveTowards(planarVelocity, targetPlanarVelocity, moveAcceleration * deltaTime);
        }
        else
        {
            planarVelocity = targetPlanarVelocity;
        }

        //Enforce velocity constraint
        Vector2 planarForward = MapToPlanarDirection(transform.forward);

        // The angle between velocity and the ground-mapped forward is 0..180. Movement outside
        // half the constraint angle is zeroed, not clamped to the cone edge.
        isVelocityConstrained = Vector2.Angle(planarVelocity, planarForward) > (velocityConstraintAngle * 0.5f);

        if(isVelocityConstrained)
        {
            planarVelocity = Vector2.zero;
        }

        //Vertical Velocity
        if(!isGrounded)
        {
            //Apply Gravity
            verticalVelocity = Mathf.MoveTowards(verticalVelocity, -terminalVelocity, gravity * gravityModifier * deltaTime);

            //Enforce Terminal Velocity
            verticalVelocity = Mathf.Clamp(verticalVelocity, -terminalVelocity, terminalVelocity);
        }
        else
        {
            // Airborne, vertical speed moves toward -terminalVelocity by gravity * gravityModifier
            // per second and is clamped to ±terminalVelocity, which also trims a jump faster than
            // terminalVelocity. Grounded, vertical speed is zero and height comes from the ground
            // snap.
            verticalVelocity = 0f;
        }

        //Final Velocity
        currentVelocity = new Vector3(planarVelocity.x, verticalVelocity, planarVelocity.y);

        //Orient To Ground
        currentVelocity = groundPlaneRotation * currentVelocity;

        //Set velocity for rigibody
        if (!useRootMotion) {
            // The rigidbody velocity is written only when it differs. Without a Rigidbody, the
            // transform is moved directly.
            if (rigidbody != null) {
                if (rigidbody.velocity != currentVelocity) {
                    rigidbody.velocity = currentVelocity;
                }
            }
            else {
                transform.position += currentVelocity * deltaTime;
            }
        }
        else {
            // In root-motion mode, velocity only feeds the Animator, split into sideways and
            // forward components in the body's frame. OnAnimatorMove moves the transform.
            float hSpeed = Vector3.Dot(currentVelocity, transform.right);
            float vSpeed = Vector3.Dot(currentVelocity, transform.forward);
            animator.SetFloat(hSpeedName, hSpeed, dampTime, deltaTime);
            animator.SetFloat(vSpeedName, vSpeed, dampTime, deltaTime);
        }

        //Update NavMeshAgent
        if (navMeshAgent != null) {
            // The agent mirrors the rigidbody's velocity and position each step, because
            // updatePosition is off.
            navMeshAgent.velocity = rigidbody.velocity;
            navMeshAgent.nextPosition = rigidbody.position;
        }
    }

    /// <summary>
    /// The index advances before the write, so lastVelocityIndex always points at the newest
    /// sample; index 29 wraps to 0.
    /// </summary>
    private void UpdateLastVelocity() {
        //Record last velocity
        if (lastVelocities.Length > 0) {
            lastVelocityIndex++;
            lastVelocityIndex %= lastVelocities.Length;
            lastVelocities[lastVelocityIndex] = currentVelocity;
        }
    }

    /// <summary>
    /// Works in the ground plane: delta is rotated by the inverse ground rotation, so x and z lie
    /// along the slope.
    /// </summary>
    private void CalculateWaypointVelocity()
    {
        //Get Direction & Ground Orientation
        Vector3 delta = waypoints[waypointIndex] - transform.position;

        bool preciseArrival =  usePreciseWaypointArrival && (waypointIndex == (waypoints.Length - 1));

        delta = Quaternion.Inverse(groundPlaneRotation) * delta;

        Vector2 flatDelta = new Vector2(delta.x, delta.z);
        Vector2 direction = flatDelta.normalized;
        
        //Calculate deceleration for destination arrival
        float distance = flatDelta.magnitude;

        //Get acceleration values
        float planarSpeed = Vector2.Dot(planarVelocity, direction);
        Vector2 planarAccelerationVector = direction * planarSpeed;
        // The part of the current velocity along the waypoint direction is removed here and added
        // back after limiting. Sideways drift is left for MoveTowards in UpdateMove, which pulls
        // toward a target that lies purely along the direction.
        planarVelocity -= planarAccelerationVector;

        //Calculate new velocity
        targetPlanarVelocity = direction * moveSpeed;

        float targetPlanarSpeed = targetPlanarVelocity.magnitude;

        //Calculate waypoint deceleration if at final waypoint
        if (waypointIndex == (waypoints.Length - 1)) {
            if (useWaypointArrivalDeceleration && waypointArrivalDeceleration > 0f) {
                // The speed cap falls linearly with distance. Example: 0.5 units left with
                // deceleration 0.2 caps speed at 2.5, and 0.1 units left caps it at 0.5. Min only
                // lowers values, so a negative speed (moving away) is kept.
                float maxSpeed = distance / waypointArrivalDeceleration;
                planarSpeed = Mathf.Min(planarSpeed, maxSpeed);
                targetPlanarSpeed = Mathf.Min(targetPlanarSpeed, maxSpeed);
            }

            //Enforce precise arrival
            if (preciseArrival && deltaTime > 0f) {
                // If a full-speed step would pass the point, speed is cut so the step ends on it.
                // Example: 0.05 left at dt 0.02 and speed 5 would move 0.1, so speed becomes 2.5.
                // Within 0.01, both speeds are set to zero.
                if (distance > preciseWaypointArrivalBuffer) {
                    float acceleration = planarSpeed * deltaTime;

                    if (distance < acceleration) {
                        planarSpeed = distance / deltaTime;
                    }

                    float targetAcceleration = targetPlanarSpeed * deltaTime;

                    if (distance < targetAcceleration) {
                        targetPlanarSpeed = distance / deltaTime;
                    }
                }
                else {
                    planarSpeed = 0f;
                    targetPlanarSpeed = 0f;
                }
            }
        }

        planarAccelerationVector = direction * planarSpeed;

        //Assign new velocities
        planarVelocity += planarAccelerationVector;
        // targetPlanarVelocity stays in ground-plane coordinates like planarVelocity. UpdateMove
        // tilts the combined result with groundPlaneRotation.
        targetPlanarVelocity = direction * targetPlanarSpeed;
    }

    private void UpdateRotation()
    {
        switch (rotateState)
        {
            case RotateState.Normal:
                if (orientToVelocity)
                {
                    // When the cone check zeroed planarVelocity, the requested velocity is used
                    // instead. The body can then still turn toward where it was asked to go, which
                    // brings that direction back inside the cone.
                    Vector2 currentPlanarVelocity = !isVelocityConstrained ? planarVelocity : targetPlanarVelocity;

                    if (currentPlanarVelocity.magnitude > rotateBuffer) {
                        //Calculate velocity look rotation
                        Vector3 directionalVelocity = velocityOrientation * new Vector3(currentPlanarVelocity.x, 0f, currentPlanarVelocity.y);
                        // velocityOrientation turns the travel direction before the body faces it;
                        // Euler(0, 90, 0) makes the body face 90 degrees around Y from its travel
                        // direction. Only the yaw is kept for the body.
                        Quaternion velocityLookRotation = Quaternion.LookRotation(directionalVelocity, Vector3.up);

                        //Calculate rotate target
                        Vector3 velocityLookEulers = velocityLookRotation.eulerAngles;
                        rotateTarget = Quaternion.Euler(0f, velocityLookEulers.y, 0f);

                        //Calculate head target
                        if (head != null) {
                            // The head pitches with the full 3D velocity, so falling tilts the
                            // look downward. Zero velocity gives a level head.
                            Vector3 headEulers = CurrentVelocity != Vector3.zero ? Quaternion.LookRotation(CurrentVelocity).eulerAngles : Vector3.zero;
                            headEulers.y = 0f;
                            headEulers.z = 0f;

                            headRotateTarget = Quaternion.Euler(headEulers);
                        }

                        //Calculate velocity
                        CalculateRotateToTargetVelocity();
                    }
                    else
                    {
                        // Too slow to define a direction. Turning winds down through the rotation
                        // acceleration below rather than stopping at once.
                        targetRotateVelocity = Vector2.zero;
                    }
                }
                break;

            case RotateState.RotateToTarget:
                CalculateRotateToTargetVelocity();
                break;

            case RotateState.TrackTarget:
                // Tracking recomputes its goal every step from the target's current position plus
                // rotateOffset, so trackingTarget must stay non-null while in this state.
                Quaternion trackTargetRotation = CalculateTargetRotation(trackingTarget.position + rotateOffset);
                UpdateRotateTargets(trackTargetRotation);
                CalculateRotateToTargetVelocity();
                break;
        }

        //Acceleration
        if (useRotateAcceleration)
        {
            // Same easing as movement. Example: 720 degrees per second squared with dt 0.02
            // changes the rates by 14.4 per step.
            rotateVelocity = Vector2.MoveTowards(rotateVelocity, targetRotateVelocity, rotateAcceleration * deltaTime);
        }
        else
        {
            rotateVelocity = targetRotateVelocity;
        }

        float bodyRotateVelocity = rotateVelocity.x;

        if (rigidbody != null)
        {
            // Yaw goes through MoveRotation and the transform is set from the rigidbody's
            // rotation. Angular velocity is cleared every step so the yaw comes only from
            // rotateVelocity.
            rigidbody.MoveRotation(rigidbody.rotation * Quaternion.Euler(0f, bodyRotateVelocity * deltaTime, 0f));
            transform.rotation = rigidbody.rotation;
            rigidbody.angularVelocity = Vector3.zero;
        } else {
            transform.Rotate(Vector3.up, bodyRotateVelocity * deltaTime);
        }

        if (head != null)
        {
            float headAngle = head.transform.localEulerAngles.x;
            headAngle += rotateVelocity.y * deltaTime;

            // localEulerAngles.x is in 0..360, and wrapping it to -180..180 lets the clamp work on
            // a signed pitch. Example: 350 becomes -10, while 200 becomes -160 and then clamps to
            // -90.
            while (headAngle >= 180f)
            {
                headAngle -= 360f;
            }

            float clampedAngle = Mathf.Clamp(headAngle, minHeadTurnDegree, maxHeadTurnDegree);

            // Reaching a limit zeroes the head pitch rate and its target, so the head doesn't keep
            // pushing against the stop.
            if (headAngle != clampedAngle) {
                rotateVelocity.y = 0f;
                targetRotateVelocity.y = 0f;
            }

            head.transform.localEulerAngles = new Vector3(clampedAngle, 0f, 0f);
        }

        //Check for rotation finish
        switch (rotateState)
        {
            case RotateState.RotateToTarget:
                // The rotation ends when aligned within 0.1 degrees or when the failsafe reports
                // done. The exact target is then set and the rates cleared before RotatedToTarget
                // fires.
                if (IsLookingAtTarget() || rotateFailsafeTimer.Update()) {
                    rotateState = RotateState.Normal;
                    transform.rotation = rotateTarget;

                    if (head != null)
                    {
                        head.localRotation = headRotateTarget;
                    }

                    rotateVelocity = Vector2.zero;
                    targetRotateVelocity = Vector2.zero;

                    if (RotatedToTarget != null)
                    {
                        RotatedToTarget();
                    }
                }
                break;

            //Check for target sight
            case RotateState.TrackTarget:
                // With stopTrackingOnSight, tracking ends on the first step the actor looks at the
                // target. trackingTarget is released before StoppedTracking fires.
                if (stopTrackingOnSight && IsLookingAtTarget()) {
                    rotateState = RotateState.Normal;
                    trackingTarget = null;
                    transform.rotation = rotateTarget;

                    if (head != null) {
                        head.localRotation = headRotateTarget;
                    }

                    rotateVelocity = Vector2.zero;
                    targetRotateVelocity = Vector2.zero;

                    if (StoppedTracking != null) {
                        StoppedTracking();
                    }
                }
                break;
        }
    }

    private void CalculateRotateToTargetVelocity()
    {
        //Get Planar Delta
        Quaternion currentRotation = transform.rotation;
        Vector3 currentEulerRotation = currentRotation.eulerAngles;

        // DeltaAngle gives the shortest signed difference in -180..180. Example: current yaw 350
        // and target 10 give +20, not -340.
        float deltaBodyAngle = Mathf.DeltaAngle(currentEulerRotation.y, rotateTarget.eulerAngles.y);
        float deltaHeadAngle = head != null ? Mathf.DeltaAngle(head.rotation.eulerAngles.x, headRotateTarget.eulerAngles.x) : 0f;

        Vector2 delta = new Vector2(deltaBodyAngle, deltaHeadAngle);

        //Home
        if (delta.sqrMagnitude > 0.0001f)
        {
            // Above 0.01 degrees of combined yaw and pitch error, this uses the same remove, limit
            // and re-add scheme as CalculateWaypointVelocity, applied to the rotation rates.
            float distance = delta.magnitude;
            Vector2 direction = delta.normalized;

            //Get acceleration values
            float planarSpeed = Vector2.Dot(rotateVelocity, direction);
            Vector2 planarAccelerationVector = direction * planarSpeed;
            rotateVelocity -= planarAccelerationVector;

            //Calculate new velocity
            targetRotateVelocity = new Vector2(rotateSpeed * (deltaBodyAngle / distance), rotateSpeed * (deltaHeadAngle / distance));

            // rotateSpeed is split between yaw and pitch in proportion to their errors, so both
            // finish together. Example: error (30, 40), distance 50 and rotateSpeed 360 give (216,
            // 288).
            float targetPlanarSpeed = targetRotateVelocity.magnitude;
            
            //Apply arrival deceleration if enabled
            if (useRotateArrivalDeceleration && rotateArrivalDeceleration > 0f)
            {
                // Example: with 50 degrees left and deceleration 0.2, the cap is 250 degrees per
                // second.
                float maxSpeed = distance / rotateArrivalDeceleration;
                planarSpeed = Mathf.Min(planarSpeed, maxSpeed);
                targetPlanarSpeed = Mathf.Min(targetPlanarSpeed, maxSpeed);
            }

            if (deltaTime > 0f) {
                float acceleration = planarSpeed * deltaTime;

                // Caps the rates so one step doesn't pass the target. Example: 2 degrees left at
                // dt 0.02 allows at most 100 per second.
                if (distance < acceleration) {
                    planarSpeed = distance / deltaTime;
                }

                float targetAcceleration = targetPlanarSpeed * deltaTime;

                if (distance < targetAcceleration) {
                    targetPlanarSpeed = distance / deltaTime;
                }
            }

            planarAccelerationVector = direction * planarSpeed;

            //Apply velocity
            rotateVelocity += planarAccelerationVector;
            // Normalizing and rescaling keeps the yaw-to-pitch split while applying the limited
            // speed.
            targetRotateVelocity = targetRotateVelocity.normalized * targetPlanarSpeed;
        }
        else
        {
            //Reset rotation
            transform.rotation = Quaternion.Euler(0f, rotateTarget.eulerAngles.y, 0f);
            
            if(head != null)
            {
                head.rotation = Quaternion.Euler(headRotateTarget.eulerAngles.x, 0f, 0f);
            }

            // Within 0.01 degrees, the body and head were set to the targets exactly above, and
            // both rates are cleared.
            rotateVelocity = Vector2.zero;
            targetRotateVelocity = Vector2.zero;
        }
    }
    #endregion //Unity Functions

    #region Movement Functions

    public void Move(Vector2 direction)
    {
        Move(direction, moveSpeed);
    }

    public void Move(Vector2 direction, float speed)
    {
        Move(direction, speed, moveAcceleration);
    }

    /// <summary>
    /// Direction isn't normalized, so its length scales the speed: (0.5, 0) at speed 5 targets 2.5.
    /// Speed and acceleration overwrite moveSpeed and moveAcceleration for later calls, and
    /// waypoint following stops.
    /// </summary>
    public void Move(Vector2 direction, float speed, float acceleration)
    {
        targetPlanarVelocity = direction * speed;
        moveSpeed = speed;
        moveAcceleration = acceleration;
        moveState = MoveState.Normal;
    }

    public void Move(Vector3 direction)
    {
        Move(direction, moveSpeed);
    }

    public void Move(Vector3 direction, float speed)
    {
        Move(direction, speed, moveAcceleration);
    }

    public void Move(Vector3 direction, float speed, float acceleration)
    {
        // A world direction is first projected onto the ground plane.
        Vector2 movementDirection = MapToPlanarDirection(direction);
        Move(movementDirection, speed, acceleration);
    }

    /// <summary>
    /// Projects onto the ground plane's right and forward axes. On flat ground, (x, y, z) becomes
    /// (x, z) and the vertical part is dropped.
    /// </summary>
    private Vector2 MapToPlanarDirection(Vector3 direction)
    {
        Vector2 movementDirection = new Vector2();

        Vector3 groundRight = groundPlaneRotation * Vector3.right;
        Vector3 groundForward = groundPlaneRotation * Vector3.forward;

        movementDirection.x = Vector3.Dot(direction, groundRight);
        movementDirection.y = Vector3.Dot(direction, groundForward);

        return movementDirection;
    }

    /// <summary>
    /// These overloads fill in moveSpeed, moveAcceleration, no NavMesh and a stopDistance of zero,
    /// which means no early stop.
    /// </summary>
    public void MoveToWaypoint(Transform waypoint) {
        MoveToWaypoint(waypoint, moveSpeed);
    }

    public void MoveToWaypoint(Vector3 waypoint) {
        MoveToWaypoint(waypoint, moveSpeed);
    }

    public void MoveToWaypoint(Transform waypoint, bool useNavMesh) {
        MoveToWaypoint(waypoint, moveSpeed, moveAcceleration, useNavMesh);
    }

    public void MoveToWaypoint(Vector3 waypoint, bool useNavMesh) {
        MoveToWaypoint(waypoint, moveSpeed, moveAcceleration, useNavMesh);
    }

    public void MoveToWaypoint(Transform[] waypoints) {
        MoveToWaypoint(waypoints, moveSpeed);
    }

    public void MoveToWaypoint(Vector3[] waypoints) {
        MoveToWaypoint(waypoints, moveSpeed);
    }

    public void MoveToWaypoint(Transform[] waypoints, bool useNavMesh) {
        MoveToWaypoint(waypoints, moveSpeed, moveAcceleration, useNavMesh);
    }

    public void MoveToWaypoint(Vector3[] waypoints, bool useNavMesh) {
        MoveToWaypoint(waypoints, moveSpeed, moveAcceleration, useNavMesh);
    }

    public void MoveToWaypoint(Transform waypoint, float speed) {
        MoveToWaypoint(waypoint, speed, moveAcceleration);
    }

    public void MoveToWaypoint(Vector3 waypoint, float speed) {
        MoveToWaypoint(waypoint, speed, moveAcceleration);
    }

    public void MoveToWaypoint(Transform[] waypoints, float speed) {
        MoveToWaypoint(waypoints, speed, moveAcceleration);
    }

    public void MoveToWaypoint(Vector3[] waypoints, float speed) {
        MoveToWaypoint(waypoints, speed, moveAcceleration);
    }

    public void MoveToWaypoint(Transform waypoint, float speed, float acceleration) {
        MoveToWaypoint(waypoint, speed, acceleration, false);
    }

    public void MoveToWaypoint(Vector3 waypoint, float speed, float acceleration) {
        MoveToWaypoint(waypoint, speed, acceleration, false);
    }

    public void MoveToWaypoint(Transform[] waypoints, float speed, float acceleration) {
        MoveToWaypoint(waypoints, speed, acceleration, false);
    }

    public void MoveToWaypoint(Vector3[] waypoints, float speed, float acceleration) {
        MoveToWaypoint(waypoints, speed, acceleration, false);
    }

    public void MoveToWaypoint(Transform waypoint, float speed, float acceleration, bool useNavMesh) {
        // Uses the Transform's position at call time, so later movement of that Transform isn't
        // followed.
        MoveToWaypoint(waypoint.position, speed, acceleration, useNavMesh);
    }

    public void MoveToWaypoint(Vector3 waypoint, float speed, float acceleration, bool useNavMesh) {
        MoveToWaypoint(waypoint, speed, acceleration, 0f, useNavMesh);
    }

    /// <summary>
    /// A single destination goes through GetPathToWaypoint, so with useNavMesh and an agent on the
    /// mesh the path comes from the agent's own path query.
    /// </summary>
    public void MoveToWaypoint(Vector3 waypoint, float speed, float acceleration, float stopDistance, bool useNavMesh) {
        Vector3[] pathToWaypoint = GetPathToWaypoint(waypoint, useNavMesh);
        MoveToMappedWaypoint(pathToWaypoint, speed, acceleration, stopDistance);
    }

    public void MoveToWaypoint(Transform[] waypoints, float speed, float acceleration, bool useNavMesh) {
        // Positions are copied into a new array before the Vector3 overload runs.
        Vector3[] positions = new Vector3[waypoints.Length];

        for (int i = 0; i < positions.Length; i++) {
            positions[i] = waypoints[i].position;
        }

        MoveToWaypoint(positions, speed, acceleration, useNavMesh);
    }

    public void MoveToWaypoint(Vector3[] waypoints, float speed, float acceleration, bool useNavMesh) {
        MoveToWaypoint(waypoints, speed, acceleration, 0f, useNavMesh);
    }

    /// <summary>
    /// The caller's array is overwritten in place with the ground-mapped positions.
    /// </summary>
    public void MoveToWaypoint(Vector3[] waypoints, float speed, float acceleration, float stopDistance, bool useNavMesh) {
        //Map waypoints
        for (int i = 0; i < waypoints.Length; i++) {
            waypoints[i] = MapWaypointToGround(waypoints[i]);
        }

        //Update NavMesh Waypoints
        if (useNavMesh) {
            // Each leg is planned from the previous requested waypoint, or from the current
            // position for the first leg, and the corners after the first are appended. A leg
            // whose path has one corner contributes that corner; a leg with no corners contributes
            // the raw waypoint.
            List<Vector3> updatedWaypoints = new List<Vector3>();
            Vector3 lastWaypoint = transform.position;

            NavMeshPath navMeshPath = new NavMeshPath();

            for (int i = 0; i < waypoints.Length; i++) {
                Vector3 waypoint = waypoints[i];

                //Get NavMesh path between last waypoint to this waypoint
                NavMesh.CalculatePath(lastWaypoint, waypoint, NavMesh.AllAreas, navMeshPath);

                Vector3[] navMeshWaypoints = navMeshPath.corners;

                //Add navmesh way points as our waypoints
                //Initial navmesh waypoint is excluded as it is player position
                if (navMeshWaypoints.Length > 1) {
                    for (int j = 1; j < navMeshWaypoints.Length; j++) {
                        updatedWaypoints.Add(navMeshWaypoints[j]);
                    }
                }
                else {
                    updatedWaypoints.Add(navMeshWaypoints.Length > 0 ? navMeshWaypoints[0] : waypoint);
                }

                //Set last waypoint
                lastWaypoint = waypoint;
            }

            waypoints = updatedWaypoints.ToArray();
        }

        //Set waypoint variables
        MoveToMappedWaypoint(waypoints, speed, acceleration, stopDistance);
    }

    /// <summary>
    /// An empty path is ignored and the current state is kept. The array is stored by reference and
    /// followed from index 0.
    /// </summary>
    private void MoveToMappedWaypoint(Vector3[] waypoints, float speed, float acceleration, float stopDistance) {
        if (waypoints.Length == 0)
            return;

        moveState = MoveState.FollowWaypoints;

        //Set variables
        moveSpeed = speed;
        moveAcceleration = acceleration;
        this.waypoints = waypoints;
        waypointIndex = 0;
        this.stopDistance = stopDistance;

        //Call event
        if (MovingToWaypoint != null) {
            MovingToWaypoint();
        }
    }

    /// <summary>
    /// Defaults to NavMesh planning. It only computes a path and doesn't start moving.
    /// </summary>
    public Vector3[] GetPathToWaypoint(Vector3 waypoint) {
        return GetPathToWaypoint(waypoint, true);
    }

    public Vector3[] GetPathToWaypoint(Vector3 waypoint, bool useNavMesh) {
        //Map waypoint
        waypoint = MapWaypointToGround(waypoint);

        //Calculate navmesh path
        if (useNavMesh && navMeshAgent != null && navMeshAgent.isOnNavMesh) {
            // The agent's path is used only when the agent is on the NavMesh and the path is
            // complete or partial; a partial path ends at the closest reachable point. In every
            // other case, the result is the ground-mapped point alone.
            NavMeshPath navMeshPath = new NavMeshPath();

            //Get NavMesh path between last waypoint to this waypoint
            navMeshAgent.CalculatePath(waypoint, navMeshPath);

            //If the path was a success, or partial, use it! Otherwise we'll use direct position
            if (navMeshPath.status == NavMeshPathStatus.PathComplete || 
                navMeshPath.status == NavMeshPathStatus.PathPartial)
            {
                return navMeshPath.corners;
            }
        }

        return new Vector3[1] { waypoint };
    }

    /// <summary>
    /// Casts straight down from 1.5 above the point, with unlimited range on groundLayers, and
    /// returns the hit point; with no hit, the point is returned unchanged. Example: a waypoint at
    /// y 0.5 over a floor at y 0 becomes y 0.
    /// </summary>
    private Vector3 MapWaypointToGround(Vector3 waypoint) {
        //Map waypoint to ground
        Vector3 raycastCenter = waypoint + (Vector3.up * waypointOffset);
        RaycastHit hit;

        if (Physics.Raycast(raycastCenter, Vector3.down, out hit, Mathf.Infinity, groundLayers)) {
            waypoint = hit.point;
        }

        return waypoint;
    }

    #endregion //Movement Functions

    #region Stop Functions

    public void Stop() {
        Stop(false);
    }

    /// <summary>
    /// Without immediately, only the targets are cleared, so both speeds ease down through their
    /// accelerations.
    /// </summary>
    public void Stop(bool immediately) {
        StopMoving(immediately);
        StopRotating(immediately);
    }

    public void StopMoving()
    {
        StopMoving(false);
    }

    /// <summary>
    /// Clearing only the target lets UpdateMove decelerate at moveAcceleration, and immediately
    /// also zeroes the current planar velocity. Vertical velocity and the stored waypoints are
    /// untouched.
    /// </summary>
    public void StopMoving(bool immediately)
    {
        targetPlanarVelocity = Vector3.zero;

        if (immediately)
        {
            planarVelocity = Vector3.zero;
            targetPlanarVelocity = Vector3.zero;
        }

        moveState = MoveState.Normal;
    }

    public void StopRotating()
    {
        StopRotating(false);
    }

    /// <summary>
    /// Ends tracking (firing StoppedTracking) or any RotateToTarget, without firing
    /// RotatedToTarget. orientToVelocity isn't changed, so a moving actor may start turning again
    /// on the next step.
    /// </summary>
    public void StopRotating(bool immediately)
    {
        if(rotateState == RotateState.TrackTarget)
        {
            StopTracking();
        }

        rotateState = RotateState.Normal;
        targetRotateVelocity = Vector2.zero;

        if (immediately)
        {
            rotateVelocity = Vector2.zero;
            targetRotateVelocity = Vector2.zero;
        }
    }

    /// <summary>
    /// Acts only in the TrackTarget state; in any other state it does nothing and fires no event.
    /// </summary>
    public void StopTracking()
    {
        if(rotateState != RotateState.TrackTarget)
        {
            return;
        }

        rotateState = RotateState.Normal;
        trackingTarget = null;

        if (StoppedTracking != null)
        {
            StoppedTracking();
        }
    }

    #endregion //Stop Functions

    #region Jump Functions

    public void Jump(float velocity)
    {
        Jump(velocity, gravity);
    }

    public void Jump(float velocity, float gravity)
    {
        Jump(velocity, gravity, terminalVelocity);
    }

    /// <summary>
    /// A positive velocity makes the next ground check skip the ray, so the actor leaves the
    /// ground. The new gravity and terminalVelocity stay in effect for later falls.
    /// </summary>
    public void Jump(float velocity, float gravity, float terminalVelocity)
    {
        verticalVelocity = velocity;
        this.gravity = gravity;
        this.terminalVelocity = terminalVelocity;
    }

    #endregion //Jump Functions

    #region Rotation Functions

    public void Rotate(Vector2 direction)
    {
        Rotate(direction, rotateSpeed);
    }

    public void Rotate(Vector2 direction, float speed)
    {
        Rotate(direction, speed, rotateAcceleration);
    }

    /// <summary>
    /// Sets free turn rates: direction times speed, with x for body yaw and y for head pitch in
    /// degrees per second. It turns orientToVelocity off, so the Normal state leaves the rate alone
    /// until OrientToVelocity is called.
    /// </summary>
    public void Rotate(Vector2 direction, float speed, float acceleration)
    {
        if(rotateState == RotateState.TrackTarget)
        {
            StopTracking();
        }

        rotateState = RotateState.Normal;
        rotateSpeed = speed;
        rotateAcceleration = acceleration;
        targetRotateVelocity = direction * speed;
        orientToVelocity = false;
    }

    public void OrientToVelocity()
    {
        OrientToVelocity(0f);
    }

    /// <summary>
    /// angle is the yaw offset in degrees between the travel direction and the facing; 0 faces the
    /// direction of travel.
    /// </summary>
    public void OrientToVelocity(float angle)
    {
        OrientToVelocity(angle, rotateSpeed);
    }

    public void OrientToVelocity(float angle, float speed)
    {
        OrientToVelocity(angle, speed, rotateAcceleration);
    }

    public void OrientToVelocity(float angle, float speed, float acceleration)
    {
        OrientToVelocity(Quaternion.Euler(0f, angle, 0f), speed, acceleration);
    }

    public void OrientToVelocity(Vector3 orientationDirection)
    {
        OrientToVelocity(orientationDirection, rotateSpeed);
    }

    public void OrientToVelocity(Vector3 orientationDirection, float speed)
    {
        OrientToVelocity(orientationDirection, speed, rotateAcceleration);
    }

    public void OrientToVelocity(Vector3 orientationDirection, float speed, float acceleration)
    {
        // Height is removed so the orientation only yaws.
        if(orientationDirection.y != 0f)
        {
            orientationDirection.y = 0f;
            orientationDirection.Normalize();
        }

        OrientToVelocity(Quaternion.LookRotation(orientationDirection), speed, acceleration);
    }

    public void OrientToVelocity(Quaternion velocityOrientation)
    {
        OrientToVelocity(velocityOrientation, rotateSpeed);
    }

    public void OrientToVelocity(Quaternion velocityOrientation, float speed)
    {
        OrientToVelocity(velocityOrientation, speed, rotateAcceleration);
    }

    /// <summary>
    /// Sets Normal directly, without the StopTracking call the other modes make, so StoppedTracking
    /// isn't raised and trackingTarget keeps its value.
    /// </summary>
    public void OrientToVelocity(Quaternion velocityOrientation, float speed, float acceleration)
    {
        this.velocityOrientation = velocityOrientation;
        rotateSpeed = speed;
        rotateAcceleration = acceleration;
        orientToVelocity = true;
        rotateState = RotateState.Normal;
    }

    public void RotateToTarget(Vector3 target)
    {
        RotateToTarget(target, rotateSpeed);
    }

    public void RotateToTarget(Vector3 target, float speed)
    {
        RotateToTarget(target, speed, rotateAcceleration);
    }

    public void RotateToTarget(Vector3 target, float speed, float acceleration)
    {
        RotateToTarget(target, speed, acceleration, Vector3.zero);
    }

    /// <summary>
    /// The look rotation is measured from the head's position when there is a head, otherwise from
    /// the body's.
    /// </summary>
    public void RotateToTarget(Vector3 target, float speed, float acceleration, Vector3 rotateOffset) {
        Quaternion lookRotation = CalculateTargetRotation(target + rotateOffset);
        RotateToTarget(lookRotation, speed, acceleration, rotateOffset);
    }

    public void RotateToTarget(Quaternion target)
    {
        RotateToTarget(target, rotateSpeed);
    }

    public void RotateToTarget(Quaternion target, float speed)
    {
        RotateToTarget(target, speed, rotateAcceleration);
    }

    public void RotateToTarget(Quaternion target, float speed, float acceleration)
    {
        RotateToTarget(target, speed, acceleration, Vector3.zero);
    }

    /// <summary>
    /// Ends any tracking first, resets the failsafe timer and splits the target into body yaw and
    /// head pitch. RotatingToTarget receives the yaw-only body target.
    /// </summary>
    private void RotateToTarget(Quaternion target, float speed, float acceleration, Vector3 rotateOffset) {
        if (rotateState == RotateState.TrackTarget) {
            StopTracking();
        }

        rotateState = RotateState.RotateToTarget;
        rotateSpeed = speed;
        rotateAcceleration = acceleration;
        this.rotateOffset = rotateOffset;
        UpdateRotateTargets(target);
        rotateFailsafeTimer.Reset();

        if (RotatingToTarget != null)
        {
            RotatingToTarget(rotateTarget);
        }
    }

    public void TrackTarget(Transform target)
    {
        TrackTarget(target, rotateSpeed);
    }

    public void TrackTarget(Transform target, float speed)
    {
        TrackTarget(target, speed, Vector3.zero);
    }

    public void TrackTarget(Transform target, float speed, Vector3 rotateOffset)
    {
        TrackTarget(target, speed, rotateOffset, false);
    }

    public void TrackTarget(Transform target, bool stopTrackingTargetOnSight)
    {
        TrackTarget(target, rotateSpeed, Vector3.zero, stopTrackingTargetOnSight);
    }

    /// <summary>
    /// Unlike RotateToTarget, this leaves rotateAcceleration unchanged and replaces a previous
    /// tracking target without firing StoppedTracking. The goal itself is recomputed each step in
    /// UpdateRotation.
    /// </summary>
    public void TrackTarget(Transform target, float speed, Vector3 rotateOffset, bool stopTrackingTargetOnSight)
    {
        rotateState = RotateState.TrackTarget;
        trackingTarget = target;
        rotateSpeed = speed;
        this.rotateOffset = rotateOffset;
        stopTrackingOnSight = stopTrackingTargetOnSight;

        if (Tracking != null)
        {
            Tracking(target);
        }
    }

    /// <summary>
    /// Roll is dropped; pitch stays in x and yaw in y, as 0..360 euler values.
    /// </summary>
    private Quaternion CalculateTargetRotation(Vector3 target) {
        //Calculate Target Rotation
        Vector3 rotatePosition = head != null ? head.position : transform.position;
        Vector3 dir = target - rotatePosition;

        Vector3 targetEulars = Quaternion.LookRotation(dir).eulerAngles;
        Quaternion targetRotation = Quaternion.Euler(targetEulars.x, targetEulars.y, 0f);

        return targetRotation;
    }

    /// <summary>
    /// The body gets only yaw and the head only pitch, matching how UpdateRotation moves each of
    /// them.
    /// </summary>
    private void UpdateRotateTargets(Quaternion target) {
        //Calculate Target Euler Angles
        Vector3 targetEulars = target.eulerAngles;

        rotateTarget = Quaternion.Euler(0f, targetEulars.y, 0f);

        //Modify Head by Angle
        if (head != null) {
            headRotateTarget = Quaternion.Euler(targetEulars.x, 0f, 0f);
        }
    }
    
    /// <summary>
    /// The body is compared in world space and the head in local space; without a head, only the
    /// body counts.
    /// </summary>
    private bool IsLookingAtTarget()
    {
        return (Quaternion.Angle(transform.rotation, rotateTarget) < lookAtTargetBuffer) && (head == null || Quaternion.Angle(head.localRotation, headRotateTarget) < lookAtTargetBuffer);
    }

    #endregion //Rotation Functions

    #region Misc Functions

    /// <summary>
    /// Rotates a flat-ground vector onto the current slope, as UpdateMove does with its velocity.
    /// </summary>
    public Vector3 TransformToGroundVector(Vector3 vector)
    {
        return groundPlaneRotation * vector;
    }

    /// <summary>
    /// Toggling enabled makes the agent re-place itself. Requires a NavMeshAgent.
    /// </summary>
    public void ResetNavMeshAgent()
    {
        navMeshAgent.enabled = false;
        navMeshAgent.enabled = true;
    }

    #endregion //Misc Functions

    #region Root Motion

    /// <summary>
    /// Root motion places the transform at the Animator's root position. The velocity derived from
    /// deltaPosition is used only to keep the agent informed.
    /// </summary>
    private void OnAnimatorMove() {
        if (useRootMotion) {
            transform.position = animator.rootPosition;
            Vector3 velocity = Time.deltaTime > 0f ? animator.deltaPosition / Time.deltaTime : Vector3.zero;

            if (navMeshAgent) {
                navMeshAgent.velocity = velocity;
            }
        }
    }

    #endregion

    #region Editor

    /// <summary>
    /// Editor view: the ground ray is white when grounded and red when not. While following
    /// waypoints, it draws a yellow line to the current waypoint and green spheres with the
    /// intermediate arrival radius along the path.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = isGrounded ? Color.white : Color.red;
        Gizmos.DrawRay(transform.position + groundCheckOffset, -Vector3.up * groundCheckDistance);

        if (moveState == MoveState.FollowWaypoints)
        {
            if(waypoints != null && waypoints.Length > 0)
            {
                Gizmos.color = Color.yellow;

                Gizmos.DrawLine(transform.position, waypoints[waypointIndex]);

                Gizmos.color = Color.green;

                for (int i = 0; i < waypoints.Length; i++)
                {
                    Gizmos.DrawWireSphere(waypoints[i], horizontalWaypointBuffer);

                    if (i > 0)
                    {
                        Gizmos.DrawLine(waypoints[i - 1], waypoints[i]);
                    }
                }
            }
        }
    }
    #endregion //Editor
}

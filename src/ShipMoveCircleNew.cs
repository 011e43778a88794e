/*
 * Steers an AI ship against one enemy by switching between attack and escape manoeuvres, each
 * adding torque and thrust to the Rigidbody. FixedUpdate counts timeForEscape down and passes the
 * enemy to UpdateMove, which dispatches on moveMode. The attack routines call
 * ChangeToEscapeIfNecessary. Once the ship is within 600 units, that method draws a leave mode
 * from moveModeChance and fixes a far leave point. LeaveStraight and the other leave routines call
 * ChangeToAttackIfNecessary, which draws an attack mode when timeForEscape reaches zero.
 * ForceLeave and ForceEnter let outside code override this cycle, and MoveToward with
 * OnCollisionStay forms a kinematic variant sharing resultantSpeed, velocityCollided and
 * rotationWithoutSkew.
 */
using UnityEngine;



/// <summary>
/// AI ship steering driven by moveMode: physics forces in FixedUpdate while an enemy is set,
/// formation flight in Update or straight flight in FixedUpdate otherwise.
/// </summary>
public class ShipMoveCircleNew : MonoBehaviour {

    //includes scripts for movements of an ship
    public  Transform   enemy;
    /// <summary>
    /// Helper transform that is re-aimed with LookAt to get a direction or rotation toward a point;
    /// TSplitS, TargetDirect and MoveToward write to it, so it must be assigned before an attack
    /// mode runs.
    /// </summary>
    public  Transform   dummy;

    public  Transform   leader;
    /// <summary>
    /// Given in the leader's own right, up and forward axes, so the follower keeps its slot as the
    /// leader turns.
    /// </summary>
    public  Vector3     positionOffsetfromLeader;

    /// <summary>
    /// Speed for the kinematic MoveToward path, eased toward 0 or movingSpeed each frame and zeroed
    /// on contact by OnCollisionStay.
    /// </summary>
    public  float       resultantSpeed;

    public  ShipMoveCircleNew enemyShipMove;

    /// <summary>
    /// Degrees of roll around the ship's forward axis that choose which side of the target the aim
    /// point sits on; mode switches set it to 0, 90 or 180, because integer Random.Range excludes
    /// its maximum.
    /// </summary>
    private float       randomAngle = 0;
    private Quaternion  rotationWithoutSkew;
    private float       skewAngle   ;

    public  float       movingSpeed = 1.0f;
    public  float       turningSpeed = 0.1f;

    /// <summary>
    /// Radius of the side offset for aim points; ChangeToEscapeIfNecessary compares against a
    /// literal 600, not this field, so changing it does not move the escape distance.
    /// </summary>
    public  float       minDistanceFromEnemy = 600;
    public  float       turnAroundDistance = 300;

    public  Vector3     vcamForward = Vector3.zero;

    public  float       escapeAngle;

    public bool isEnemyInFront;
    public bool isEnemyBehind;
    public float enemyBehindDuration;

    public float angleToEnemy;
    /// <summary>
    /// Seconds the enemy has spent outside the front hemisphere in MoveToward; past 5 seconds a new
    /// randomAngle is drawn and this resets.
    /// </summary>
    public float accumulatedTimeEnemyBehind;


    private bool changeRandomAngle;
    /// <summary>
    /// Sideways push built up on contact and decayed toward zero in MoveToward, which also applies
    /// it to the transform.
    /// </summary>
    private Vector3 velocityCollided = Vector3.zero;

    public float durationEnemyNotInFront = 0;



    //Simple Move and Shooting with AI Controls:

    public MoveMode moveMode = MoveMode.TargetDirect;


    public float minTimeForEscape = 15;
    public float maxTimeForEscape = 20;
    /// <summary>
    /// Seconds left in a leave mode; drawn from [minTimeForEscape, maxTimeForEscape] on escape and
    /// decremented in FixedUpdate.
    /// </summary>
    public  float       timeForEscape   = 0;

    /// <summary>
    /// Full cone in degrees; MoveToTargetHelper stops turning and gives full thrust once the aim
    /// point is within half of it.
    /// </summary>
    public float shootingAngle;

    public  Quaternion  splitSNextRotation;

    /// <summary>
    /// Cumulative weights: entries 0 to 2 pick SplitS, Orbit and LeaveStraight on escape, with
    /// LeaveSpiral taking the remainder; entries 4 and 5 pick TargetDirect and TargetSplitHori on
    /// attack, with TargetSplitVert taking the rest. The array needs at least six entries. Example:
    /// with 0.3, 0.3 and 0.2, a draw of 0.7 is past 0.6 but below 0.8, so LeaveStraight is chosen.
    /// </summary>
    public float[]  moveModeChance;

    /// <summary>
    /// Scales Orbit torque; entering Orbit from an escape sets it to 0.2.
    /// </summary>
    public float randomFactorForOrbit = 1;


    private int tSplitSAngleI = 0;
    /// <summary>
    /// Degrees TSplitS rotates its heading by around the enemy, stepped by tSplitSAngleI every
    /// tStraightTime (8) seconds.
    /// </summary>
    private int[] tSplitSRotateAngles = new int[4] { 130, 0, -130, 0 };
    private float tStraightTime = 8;
    public  Vector3     splitSForward = Vector3.forward;
    public  float       normalTurningFactor = 0.5f;

    public float distanceFromEnemy = 0;
    public float timeUsedToTarget = 0;

    public bool turningToEnemy = true; // if ship smells an enemy, ship will turn to enemy first

    //splitS
    private  Vector3     leaavingTo = Vector3.zero;

    private  bool isLastTorqueClockwise;

    private Vector3 rotationAxis;


    /// <summary>
    /// Heading offsets in degrees for SplitS, cycled by splitSAngleI; the smaller SameDir set is
    /// used when the ship flies roughly along the target's facing.
    /// </summary>
    private int[] splitSRotateAngles= new int[4]{100 ,-100, 100, -100};
    private int[] splitSRotateAnglesSameDir= new int[4]{80 ,-80, 80, -80};


    private int splitSAngleI = 0;


    /// <summary>
    /// Seconds SplitS holds a heading after getting within 90 degrees of it, before moving to the
    /// next; reset to 5 each time.
    /// </summary>
    private float straightTime = 5;



	void Start () {

        randomAngle = Random.Range(0, 360);

        // Seeds the smoothed rotation used by MoveToward, so its first frame eases from the
        // current pose instead of from identity.
        rotationWithoutSkew = transform.rotation;

        vcamForward = transform.forward;

    }
	
	/// <summary>
	/// Steers with an enemy set, or flies straight with neither enemy nor leader; timeForEscape
	/// counts down here so the leave modes can switch
	/// back to attack once it reaches zero.
	/// </summary>
	void FixedUpdate () {

        if (enemy != null)
        {
            // The escape timer runs only while an enemy is set, so it pauses during formation or
            // straight flight.
            timeForEscape -= Time.deltaTime;
            UpdateMove(enemy);
        }
        else if (leader == null)
        {
            MoveStraight();
        }
	}
    /// <summary>
    /// With an enemy set nothing happens here, because its steering runs in FixedUpdate; formation
    /// following runs per frame when there is a leader and no enemy.
    /// </summary>
    void Update(){
         if(enemy != null){

         }else if (leader != null)
         {
             MoveWithLeader();
         }
    }

    private void MoveStraight()
    {
        // Thrust along the nose with no torque, so any heading change comes from other forces
        // acting on the body.
        rigidbody.AddForce(transform.forward * movingSpeed);
    }

    private void MoveWithLeader()
    {
        // Example: an offset of (10, 0, -5) places the ship 10 units along leader.right and 5
        // units behind along leader.forward; the rotation is copied, not smoothed.
        transform.position = leader.position + (leader.right * positionOffsetfromLeader.x + leader.up * positionOffsetfromLeader.y + leader.forward * positionOffsetfromLeader.z);
        transform.rotation = leader.rotation;
    }
    
    private void TSplitS(Transform _target, Vector3 _vertAxis)
    {
        // When the escape check switches mode, the rest of this frame's split steering is skipped.
        if (ChangeToEscapeIfNecessary(_target)) { return; }
        // The dummy's forward becomes the direction to the enemy, which the split headings are
        // rotated from.
        dummy.LookAt(enemy.position);
        Vector3 _forward = dummy.forward;

        float resultant = Vector3.Angle(splitSForward, transform.forward);

        tStraightTime -= Time.deltaTime;
        // Every 8 seconds the index steps to the next angle, and that frame gets half thrust and
        // no torque.
        if (tStraightTime < 0)
        {
            float _distance = Vector3.Distance(transform.position, _target.position);
            tSplitSAngleI= (tSplitSAngleI+1) % tSplitSRotateAngles.Length;
            tStraightTime = 8;
            rigidbody.AddForce(transform.forward * movingSpeed * 0.5f);
        }
        else
        {
            // The horizontal split rotates about enemy.up and the vertical about enemy.right; with
            // 130, 0, -130, 0, the ship swings to one side, faces the enemy, swings to the other
            // side, then faces it again.
            if (_vertAxis == Vector3.up)
            {
                splitSForward = Quaternion.AngleAxis(tSplitSRotateAngles[tSplitSAngleI], enemy.up) * _forward;
            }
            else
            {
                splitSForward = Quaternion.AngleAxis(tSplitSRotateAngles[tSplitSAngleI], enemy.right) * _forward;
            }

            // forward × desired heading gives the axis whose torque turns the nose toward the
            // heading.
            Vector3 t_axis = Vector3.Cross(transform.forward, splitSForward).normalized;

            // Puts the centre of mass at the object's origin, so the torque turns the ship about
            // that point.
            rigidbody.centerOfMass = Vector3.zero;
            rigidbody.AddTorque(t_axis * turningSpeed * normalTurningFactor);
            rigidbody.AddForce(transform.forward * movingSpeed);
        }
        // Angular drag falls as misalignment grows. At 0 degrees it is 10, at 10 degrees it is 10
        // - 9.5*0.25 = 7.625, and from 20 degrees up it is 0.5. The ship therefore turns freely
        // when far off course and settles when nearly aligned.
        rigidbody.angularDrag = -9.5f * Mathf.Pow(Mathf.Clamp(resultant / 20, 0, 1), 2) + 10;
    }

    private bool ChangeToEscapeIfNecessary(Transform _target)
    {
        if (isEnemyInFront) { turningToEnemy = false; } //if enemy in fron, then ship do not need to turn to enemy

        distanceFromEnemy = Vector3.Distance(transform.position, _target.position);
        if (distanceFromEnemy < 600)
        {

            Debug.Log ("Change to Escape");
            rigidbody.AddForce(transform.forward * movingSpeed);
            timeUsedToTarget = 0;
            // Starting the leave timer here is what later lets ChangeToAttackIfNecessary fire.
            timeForEscape = Random.Range(minTimeForEscape, maxTimeForEscape);
            float _chance = Random.Range(0f, 1f);

            randomAngle = Random.Range(0, 3) * 90;
            // The leave point lies 10000 units along the enemy's right, left, or the perpendicular
            // between, chosen by rotating enemy.right by 0, 90 or 180 degrees about enemy.forward.
            leaavingTo = _target.position + Quaternion.AngleAxis(randomAngle, _target.forward) * _target.right * 10000;

            if (_chance < moveModeChance[0]) {
                Debug.Log ("Change To SplitS");
                moveMode = MoveMode.SplitS;
                splitSAngleI = 0;
                // Also resets SplitS to its first heading offset.
                splitSNextRotation = _target.rotation * Quaternion.AngleAxis(splitSRotateAngles[splitSAngleI], _target.up);
            } else if (_chance < moveModeChance[0] + moveModeChance[1]) {
                Debug.Log ("Change To Orbit");
                moveMode = MoveMode.Orbit;
                randomFactorForOrbit = 0.2f;

            } else if (_chance < moveModeChance[0] + moveModeChance[1] + moveModeChance[2]) {
                Debug.Log ("Change To LeaveStraight");
                moveMode = MoveMode.LeaveStraight;
            } else {
                Debug.Log ("Change To LeaveSpiral");
                moveMode = MoveMode.LeaveSpiral;
            }
            return true;
        }
        return false;
    }

    private bool ChangeToAttackIfNecessary()
    {
        // The remaining time must have run out; the draw below then uses cumulative weights 4 and
        // 5.
        if (timeForEscape <= 0)
        {
            float _chance = Random.Range(0f, 1f);

            if (_chance < moveModeChance[4])
            {
                Debug.Log ("Change To TargetDirect");
                moveMode = MoveMode.TargetDirect;
                randomAngle = Random.Range(0, 3) * 90;
                turningToEnemy = true;
            }
            else if (_chance < moveModeChance[4] + moveModeChance[5]) {
                Debug.Log ("Change To TargetSplitHori");
                moveMode = MoveMode.TargetSplitHori;
                turningToEnemy = true;
            } else
            {
                Debug.Log ("Change To TargetSplitVert");
                moveMode = MoveMode.TargetSplitVert;
                turningToEnemy = true;
            }
            return true;
        }
        return false;
    }


    private void TargetDirect(Transform _target)
    { 
        
        // Aim point minDistanceFromEnemy units to one side of the target. The side is set by
        // randomAngle around the ship's own forward, so the ship passes beside the target rather
        // than into it.
        Vector3 t_direction = _target.position + Quaternion.AngleAxis(randomAngle, transform.forward) * transform.right * minDistanceFromEnemy;

        if (ChangeToEscapeIfNecessary(_target)) { return; }
        

        dummy.LookAt(t_direction);

        // The angle between the nose and the aim point decides, in MoveToTargetHelper, whether to
        // turn or fly straight.
        float angleFromTarget = Vector3.Angle(t_direction - transform.position, transform.forward);
        MoveToTargetHelper(t_direction, angleFromTarget, 1f);
    }

    private Vector3 GetRotationAxisToTarget(Vector3 _targetPosition)
    {
        Vector3 a = transform.forward;
        Vector3 b = (_targetPosition - transform.position).normalized;

        // Normalised cross product forward × direction-to-target, written out by component; torque
        // about it swings the nose toward the target.
        float crossX = a.y * b.z - a.z * b.y;
        float crossY = a.z * b.x - a.x * b.z;
        float crossZ = a.x * b.y - a.y * b.x;
        float magnitude = Mathf.Pow(crossX * crossX + crossY * crossY + crossZ * crossZ, 0.5f);
        float _x = crossX / magnitude;
        float _y = crossY / magnitude;
        float _z = crossZ / magnitude;

        return new Vector3(_x, _y, _z);

    }

    private void MoveToTargetHelper(Vector3 _targetPosition, float _angleFromTarget, float speedFactor=0.4f)
    {

        // Outside half the shooting cone, the ship turns and uses half thrust; inside it, no
        // torque is added and full thrust is applied.
        if (_angleFromTarget > shootingAngle/2)
        {
            if (enemy != null) //controlled only by AI
            {
                rotationAxis = GetRotationAxisToTarget(_targetPosition);
                rigidbody.AddTorque(rotationAxis * turningSpeed);

            }
            rigidbody.AddForce(transform.forward * movingSpeed * speedFactor * 0.5f);
        }
        else
        {
            rigidbody.AddForce(transform.forward * movingSpeed * speedFactor);
        }
        // Same drag curve as TSplitS: 10 when aligned, dropping to 0.5 at 20 degrees or more.
        rigidbody.angularDrag = -9.5f * Mathf.Pow(Mathf.Clamp(_angleFromTarget / 20, 0, 1), 2) + 10;
    }


    private void Orbit(Transform _target)
    {
        Vector3 t_direction = _target.position + Quaternion.AngleAxis(randomAngle, transform.forward) * transform.right * minDistanceFromEnemy;


        rigidbody.centerOfMass = Vector3.zero;
        // If the nose points straight along the line to the aim point, the cross product is zero
        // and stays zero after normalising, so the magnitude test falls back to the target's up
        // axis.
        Vector3 t_axis = Vector3.Cross(t_direction - transform.position, transform.forward).normalized;
        if (t_axis.magnitude < 1)
        {
            t_axis = _target.up;
        }

        if (enemy != null)
        {
            // The sign of the cross product's world y component chooses the torque direction, so
            // the ship keeps circling the aim point the same way round.
            if (Vector3.Cross(transform.forward, t_direction - transform.position).y > 0)
            {
                rigidbody.AddTorque(t_axis * turningSpeed * randomFactorForOrbit);
            }
            else
            {
                rigidbody.AddTorque(t_axis * (-turningSpeed) * randomFactorForOrbit);
            }
        }
        // Low fixed drag lets the orbit torque keep the ship turning.
        rigidbody.angularDrag = 0.5f;

        rigidbody.AddForce(transform.forward * movingSpeed);
        ChangeToAttackIfNecessary();
    }

    private void LeaveStraight(Transform _target)
    {
        float angleFromGoal = Vector3.Angle(leaavingTo - transform.position, transform.forward);
        MoveToTargetHelper(leaavingTo, angleFromGoal, 1f);
        ChangeToAttackIfNecessary();
    }

    private void LeaveBySceneManager(Transform _target)
    {
        if (enemy == null) { return; }

        // Beyond 4000 units the component disables itself, so FixedUpdate adds no more forces
        // until ForceLeave or ForceEnter re-enable it; this mode never switches back to attack on
        // its own.
        if(Vector3.Distance(transform.position, enemy.transform.position)>4000){
            this.enabled = false;
            return;
        }

        float angleFromGoal = Vector3.Angle(leaavingTo - transform.position, transform.forward);
        MoveToTargetHelper(leaavingTo, angleFromGoal, 1f);
        distanceFromEnemy = Vector3.Distance(transform.position, _target.position);
    }


    private void LeaveSpiral(Transform _target)
    {

        Vector3 _dire = (transform.position - _target.position).normalized;
        // Mostly the ship's own up axis, tilted slightly away from the target, so the nose keeps
        // swinging round while thrust continues.
        Vector3 t_direction = (_dire * 0.1f + transform.up).normalized;

        rigidbody.centerOfMass = Vector3.zero;

        rigidbody.AddTorque(t_direction* turningSpeed * 0.15f);

        rigidbody.angularDrag = 0.5f;

        rigidbody.AddForce(transform.forward * movingSpeed);
        ChangeToAttackIfNecessary();
    }

    private void SplitS(Transform _target)
    {
        float resultant = Vector3.Angle(splitSForward, transform.forward);

        // Within 90 degrees of the current heading, the ship flies straight and counts down;
        // beyond that, it turns toward the heading.
        if (resultant <= 90)
        {
            straightTime -= Time.deltaTime;

            if ( straightTime <= 0)
            {

                splitSAngleI = (splitSAngleI+1) % splitSRotateAngles.Length;

                // When the ship faces the same way as the target, the smaller offsets from
                // splitSRotateAnglesSameDir are used.
                if (Vector3.Angle(_target.forward, transform.forward) < 90)
                {
                   splitSForward = Quaternion.AngleAxis(splitSRotateAnglesSameDir[splitSAngleI], _target.up) * _target.forward;
                }
                else
                {
                    splitSForward = Quaternion.AngleAxis(splitSRotateAngles[splitSAngleI], _target.up) * _target.forward;
                }
                straightTime = 5;
            }
        }
        else
        {
            Vector3 t_axis = Vector3.Cross(transform.forward, splitSForward).normalized;

            rigidbody.centerOfMass = Vector3.zero;
            rigidbody.AddTorque(t_axis * turningSpeed * normalTurningFactor);
        }
        rigidbody.angularDrag = -9.5f * Mathf.Pow(Mathf.Clamp(resultant / 20, 0, 1), 2) + 10;
        rigidbody.AddForce(transform.forward * movingSpeed);
        ChangeToAttackIfNecessary();
    }
    private void UpdateMove(Transform _target) {
        
        // Refreshed before dispatch because the escape check and MoveToward read it.
        isEnemyInFront = isInFront(_target.position);

        switch (moveMode) {
            case MoveMode.TargetDirect:
                TargetDirect(_target);
                break;
            case MoveMode.TargetSplitHori:
                TSplitS(_target, Vector3.up);
                break;
            case MoveMode.TargetSplitVert:
                TSplitS(_target, Vector3.right);
                break;
            // Orbit, SplitS and LeaveSpiral are dispatched to LeaveStraight here, so in these
            // modes the ship heads for leaavingTo and waits on the escape timer.
            case MoveMode.Orbit:
                LeaveStraight(_target);
                break;
            case MoveMode.SplitS:
                LeaveStraight(_target);
                break;
            case MoveMode.LeaveStraight:
                LeaveStraight(_target);
                break;
            case MoveMode.LeaveSpiral:
                LeaveStraight(_target);
                break;
            case MoveMode.LeaveBySceneManager:
                LeaveBySceneManager(_target);
                break;
        }
    }

    private void MoveToward(Transform _target) {
        Vector3 t_direction = _target.position + Quaternion.AngleAxis(randomAngle, transform.forward) * transform.right * minDistanceFromEnemy;

        dummy.LookAt(t_direction);

        // The angle at the enemy between its forward and the line to this ship; a small value
        // means the ship sits near the enemy's line of fire.
        angleToEnemy = Vector3.Angle(transform.position - enemy.position, enemy.forward);
        if (angleToEnemy < 6)
        {
            // Eases toward a pitch of 9 minus the angle, for example 7 degrees when the angle is
            // 2, and eases back to 0 once clear.
            escapeAngle = Mathf.Lerp(escapeAngle, 9 - angleToEnemy, Time.deltaTime);
        }else{
            escapeAngle = Mathf.Lerp(escapeAngle, 0, Time.deltaTime);
        }

        dummy.rotation = dummy.rotation * Quaternion.AngleAxis(escapeAngle, transform.right);


        float distanceFromGoal = Vector3.Distance(t_direction, transform.position);
        // Three cases: the enemy is ahead; the enemy is behind and the goal is over ten times
        // minDistanceFromEnemy away; or otherwise drift and turn slowly.
        if (isEnemyInFront) {

            // This LookAt replaces the escape pitch applied above, so that pitch shapes only the
            // other two branches.
            dummy.LookAt(t_direction);


            float angleBetweenRot = Quaternion.Angle(rotationWithoutSkew, dummy.rotation);
            // Dividing by the remaining angle gives a roughly constant turn rate. Example:
            // turningSpeed 60, a 30 degree gap and a 0.02 s frame give t = 0.04, about 1.2
            // degrees, which is 60 degrees per second.
            rotationWithoutSkew = Quaternion.Lerp(rotationWithoutSkew, dummy.rotation, Mathf.Clamp(Time.deltaTime * turningSpeed / Mathf.Max(Mathf.Abs(angleBetweenRot), 0.1f), 0.0f, 1.0f));
            dummy.rotation = rotationWithoutSkew;
            transform.rotation = rotationWithoutSkew;


            // Within six times minDistanceFromEnemy of the target, the ship slows toward 0;
            // farther out, it speeds up toward movingSpeed.
            if (Vector3.Distance(_target.position, transform.position) < minDistanceFromEnemy * 6.0f)
            {
                resultantSpeed = Mathf.Lerp(resultantSpeed, 0, Time.deltaTime);
            }
            else
            {
                resultantSpeed = Mathf.Lerp(resultantSpeed, movingSpeed, Time.deltaTime);
            }

            transform.Translate(Vector3.forward * Time.deltaTime * resultantSpeed);
            changeRandomAngle = true;
        
        }else if( !isEnemyInFront && distanceFromGoal > minDistanceFromEnemy*10){

            float angleBetweenRot = Quaternion.Angle(rotationWithoutSkew, dummy.rotation);
            rotationWithoutSkew = Quaternion.Lerp(rotationWithoutSkew, dummy.rotation, Mathf.Clamp(Time.deltaTime * turningSpeed / Mathf.Max(Mathf.Abs(angleBetweenRot), 0.1f), 0.0f, 1.0f));
            dummy.rotation = rotationWithoutSkew;
            transform.rotation = rotationWithoutSkew;
            
            resultantSpeed = Mathf.Lerp(resultantSpeed, movingSpeed, Time.deltaTime);

            transform.Translate(Vector3.forward * Time.deltaTime * resultantSpeed);
            changeRandomAngle = true;


        }else{
            // The flag makes this branch draw one new randomAngle per entry, not one every frame.
            if (changeRandomAngle)
            {
                changeRandomAngle = false;
                randomAngle = Random.Range(0, 360);
            }

            float angleBetweenRot = Quaternion.Angle(rotationWithoutSkew, dummy.rotation);
            // Here the clamp wraps only the rate term and the result is divided by 5, so this turn
            // is five times slower than in the other branches.
            rotationWithoutSkew = Quaternion.Lerp(rotationWithoutSkew, dummy.rotation, Time.deltaTime*Mathf.Clamp(turningSpeed / Mathf.Max(Mathf.Abs(angleBetweenRot), 0.1f), 0.0f, 1.0f)/5);
            dummy.rotation = rotationWithoutSkew;
            transform.rotation = rotationWithoutSkew;

            transform.Translate(Vector3.forward * Time.deltaTime * resultantSpeed);
        }

        if (isEnemyInFront)
        {
            accumulatedTimeEnemyBehind = 0;
        }else{
            accumulatedTimeEnemyBehind += Time.deltaTime;
            if (accumulatedTimeEnemyBehind > 5)
            {
                randomAngle = Random.Range(0, 360);
                accumulatedTimeEnemyBehind = 0;
            }
        }

        // The collision push halves roughly every 0.7 seconds of frames and is added on top of
        // forward travel.
        velocityCollided = Vector3.Lerp(velocityCollided, Vector3.zero, Time.deltaTime);
        transform.Translate(velocityCollided * Time.deltaTime);
    }

    private bool isInFront(Vector3 _target) {
        Vector3 targetDir = _target - transform.position ;
        if( Mathf.Abs(Vector3.Angle(targetDir, transform.forward))<90){
            return true;
        }
        return false;
    }

    private bool isBehind(Transform _target)
    {
        Vector3 targetDir = _target.position - transform.position;
        if (Vector3.Angle(targetDir, transform.forward) > 90)
        {
            return true;
        }
        // Leaving the hemisphere test without being behind also clears enemyBehindDuration.
        enemyBehindDuration = 0;
        return false;
    }


    public void SetEnemy(Transform _enemy){

        enemy = _enemy;
        if (enemy != null)
        {
            // Caches the enemy's own mover if it has one, or null if it does not.
            enemyShipMove = enemy.GetComponent<ShipMoveCircleNew>();
        }else{
            enemyShipMove = null;
        }
    }

    public void SetLeader(Transform _leader, Vector3 _positionOffset)
    {
        leader = _leader;
        positionOffsetfromLeader = _positionOffset;
    }


    private void SetMove(bool _status)
    {
        this.enabled = _status;
    }

    void OnCollisionStay(Collision collision)
    {
        resultantSpeed = 0;
        // Each contact frame zeroes speed and adds 100 times the cross product of the two facings,
        // which is zero when both face the same or opposite ways.
        velocityCollided +=  Vector3.Cross(transform.forward, collision.transform.forward)*100;
    }

    public void ForceLeave()
    { 
        // Re-enables the component before the enemy check, so it runs again even with no enemy.
        this.enabled = true;
        if (enemy == null) { return; }
        randomAngle = Random.Range(0, 3) * 90;
        // Same leave-point rule as ChangeToEscapeIfNecessary, but the mode set here does not time
        // out back to attack.
        leaavingTo = enemy.position + Quaternion.AngleAxis(randomAngle, enemy.forward) * enemy.right * 10000;
        moveMode = MoveMode.LeaveBySceneManager;
    }

    public void ForceEnter()
    {
        this.enabled = true;
        // timeForEscape is not reset, so a later leave mode can switch straight back to attack if
        // the timer is already at or below zero.
        moveMode = MoveMode.TargetDirect;
    }

}

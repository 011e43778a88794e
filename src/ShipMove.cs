/*
 * Steers a ship every frame. It circles an enemy's position, or follows a leader at a fixed
 * offset, or circles originWhenNoTarget when it has neither, in that priority. Circling aims along
 * a tangent of a battleDistance circle around the target, limits how fast the heading turns, and
 * moves forward at _movingSpeed. Start caches the full engine-fire values and dims them.
 * Afterwards, each SetEnemy call starts a fade of the engine fire between idle and full strength
 * over engineFireTransitionPeriod.
 */
using UnityEngine;

public class ShipMove : MonoBehaviour {

    public Transform _enemy;
    public Transform _dummy;
    public float _movingSpeed = 1;
    public float battleDistance = 20;
    Vector3 _up;
    public float _turningAcceleration = 0.1f;
    public float _acceleration = 0.8f;
    bool _isAccelerating;
    public float _colliedPeriod = 0.2f;
    public ParticleEmitter meteorEmitter;
    public Transform leader;
    public Vector3 positionOffsetfromLeader;

    public Vector3 originWhenNoTarget = Vector3.zero;

    public float emitterSpeed = -30;

    /// <summary>
    /// fullEngineScale holds full values for engineFireVertical and fullEngineAlpha for
    /// engineFireHorizontal, matched index by index.
    /// </summary>
    BillboardAuto[] engineFireVertical;
    float[] fullEngineAlpha;
    ArbitraryAxisBillboard[] engineFireHorizontal;
    float[] fullEngineScale;
    public float normalEngineAlpha = 0.3f;
    /// <summary>
    /// This starts at 0, so a fade runs during the first period even without a SetEnemy call.
    /// </summary>
    float engineFireTransitionTime;
    public float engineFireTransitionPeriod = 2;

    void Start() {
        if (_enemy!=null) {
            // _dummy faces the enemy so that its up axis becomes the turning axis for circling;
            // _dummy must be assigned whenever _enemy is.
            _dummy.LookAt(_enemy.position);
            _up = _dummy.up;
        } else {
            _up = transform.up;
        }

        // The emitter is taken only from a child named "Particle System"; without one,
        // meteorEmitter keeps its inspector value.
        var spray = transform.Find("Particle System");
        if (spray!=null) {
            meteorEmitter = spray.GetComponent<ParticleEmitter>();
            meteorEmitter.localVelocity = new Vector3(0, 0, emitterSpeed);
        }
        engineFireVertical = GetComponentsInChildren<BillboardAuto>();
        fullEngineScale = new float[engineFireVertical.Length];
        for (int i=0;i<engineFireVertical.Length;i++) {
            fullEngineScale[i] = engineFireVertical[i].originalScale;
            // Full values are saved first, then lowered to the idle fraction, e.g. 0.3 of full
            // with the defaults; the same factor dims both scale and alpha.
            engineFireVertical[i].originalScale = fullEngineScale[i] * normalEngineAlpha;
        }
        engineFireHorizontal = GetComponentsInChildren<ArbitraryAxisBillboard>();
        fullEngineAlpha = new float[engineFireHorizontal.Length];
        for (int i = 0; i < engineFireHorizontal.Length; i++) {
            fullEngineAlpha[i] = engineFireHorizontal[i].originalAlpha;
            engineFireHorizontal[i].originalAlpha = fullEngineAlpha[i] * normalEngineAlpha;
        }
    }
	void Update () {
        // An enemy takes priority over a leader, and a leader over the fixed origin.
        if (_enemy != null) {
            MoveAround(_enemy.position);
        } else if (leader != null) {
            MoveWithLeader();
        } else {
            MoveAround(originWhenNoTarget);
        }
        UpdateEngineFire();
	}
    void MoveWithLeader() {
        // The offset is measured along the leader's own axes: (2, 0, -5) puts the ship 2 units to
        // its right and 5 behind, and the rotation is copied as well.
        transform.position = leader.position + leader.right * positionOffsetfromLeader.x + leader.up * positionOffsetfromLeader.y + leader.forward * positionOffsetfromLeader.z;
        transform.rotation = leader.rotation;
    }
    void MoveAround(Vector3 _position) {
        float _phi;
        float range = Vector3.Distance(transform.position, _position);
        float speed = _movingSpeed;
        // Turning by asin(battleDistance / range) aims along a tangent of a circle of that radius,
        // e.g. 20 / 40 gives 30 degrees. Inside that radius the ratio is held at 1, so the ship
        // turns 90 degrees.
        _phi = Mathf.Asin(Mathf.Clamp(battleDistance / range, -1f, 1f)) * Mathf.Rad2Deg;
        Vector3 direction = _position - transform.position;
        Vector3 dirTurned = (Quaternion.AngleAxis(_phi, _up) * direction).normalized;


        //acceleration
        float angle = Vector3.Angle(transform.forward, dirTurned);
        if (angle>0) {
            dirTurned = Vector3.Lerp(
                transform.forward,
                dirTurned,
                Mathf.Clamp((_turningAcceleration * Time.smoothDeltaTime) / angle, 0, 1)
                ).normalized;
        }

        // The ship faces the new heading, then moves along it in world space at speed units per
        // second.
        transform.LookAt(transform.position + dirTurned);
        transform.Translate(dirTurned * Time.smoothDeltaTime * speed, Space.World);
    }
    public void SetEnemy(Transform enemy) {
        _enemy = enemy;
        // Engaging speeds the emitter by 1 + _acceleration, e.g. -30 × 1.8 = -54; clearing the
        // enemy restores emitterSpeed.
        if (_enemy != null ) {
            _dummy.LookAt(_enemy.position);
            _up = _dummy.up;
            _isAccelerating = true;
            if (meteorEmitter!=null) {
                meteorEmitter.localVelocity = new Vector3(0, 0, emitterSpeed * (1 + _acceleration));
            }
        } else {
            _up = transform.up;
            _isAccelerating = false;
            if (meteorEmitter != null) {
                meteorEmitter.localVelocity = new Vector3(0, 0, emitterSpeed);
            }
        }
        // Resetting to zero starts a new fade in UpdateEngineFire; its direction depends on
        // whether _enemy is set now.
        engineFireTransitionTime = 0;
    }

    void UpdateEngineFire() {
        // The fraction elapsed / period can overshoot 1 on the last frame, and Mathf.Lerp clamps
        // it, so the values land exactly on their end points.
        if (engineFireTransitionTime<engineFireTransitionPeriod) {
            engineFireTransitionTime += Time.deltaTime;
            // With an enemy the fire brightens from idle to full; without one it fades from full
            // back to idle.
            if (_enemy != null) {
                for (int i = 0; i < engineFireVertical.Length; i++) {
                    engineFireVertical[i].originalScale = Mathf.Lerp(fullEngineScale[i] * normalEngineAlpha, fullEngineScale[i], engineFireTransitionTime / engineFireTransitionPeriod);
                }
                for (int i = 0; i < engineFireHorizontal.Length; i++) {
                    engineFireHorizontal[i].originalAlpha = Mathf.Lerp(fullEngineAlpha[i] * normalEngineAlpha, fullEngineAlpha[i], engineFireTransitionTime / engineFireTransitionPeriod);
                }
            } else {
                for (int i = 0; i < engineFireVertical.Length; i++) {
                    engineFireVertical[i].originalScale = Mathf.Lerp(fullEngineScale[i], fullEngineScale[i] * normalEngineAlpha, engineFireTransitionTime / engineFireTransitionPeriod);
                }
                for (int i = 0; i < engineFireHorizontal.Length; i++) {
                    engineFireHorizontal[i].originalAlpha = Mathf.Lerp(fullEngineAlpha[i], fullEngineAlpha[i] * normalEngineAlpha, engineFireTransitionTime / engineFireTransitionPeriod);
                }
            }
        }
    }

    /// <summary>
    /// This only stores the leader; Update follows it only while _enemy is null.
    /// </summary>
    public void SetLeader(Transform _leader, Vector3 _positionOffset) {
        leader = _leader;
        positionOffsetfromLeader = _positionOffset;
    }
}

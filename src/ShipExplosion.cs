/*
 * Plays a timed three-stage explosion at this object's position and then destroys the object. Each
 * frame adds the elapsed time, and at most one branch of an if/else chain runs. The stages go in
 * order: a burst of effect1 copies scattered on a sphere, then one effect2, then one effect3, then
 * removal. Every spawned effect gets this transform as its from value and is shrunk by scale.
 */
using UnityEngine;

public class ShipExplosion : MonoBehaviour {

    public EffectWithParent effect1;
    public EffectWithParent effect2;
    public EffectWithParent effect3;

    private float accumulatedTime;

    public float effect1FinishedAt = 2;
    public float effect1Count = 10;
    private float effect1Interval;
    private int effect1Appeared;
    public float effect2FinishedAt = 4;
    private bool effect2Appeared;
    public float effect3StartedAt = 3.5f;
    public float effect3FinishedAt = 6.5f;
    private bool effect3Appeared;

    public float radius = 1;

    public float scale = 0.3f;

    // Use this for initialization
    void Start () {
        accumulatedTime = 0;
        // Gap in seconds between effect1 spawns; the defaults give 2 / 10 = 0.2.
        effect1Interval = effect1FinishedAt / effect1Count;
        effect1Appeared = 0;
        effect2Appeared = false;
        // Radius is scaled once here, so every sphere offset in Update uses the shrunk value, e.g.
        // 1 × 0.3 = 0.3.
        radius = radius * scale;
	}
	
	// Update is called once per frame
	void Update () {
        accumulatedTime += Time.deltaTime;
        // A copy is allowed while the number spawned is below elapsed / interval, e.g. at 0.5 s
        // with a 0.2 s gap 2.5 allows three. The else-if chain still limits this to one per frame.
        if (effect1Appeared < effect1Count && effect1Appeared < accumulatedTime / effect1Interval) {
            effect1Appeared++;
            Vector3 position = Random.onUnitSphere * radius + transform.position;
            var effect = Instantiate(effect1, position, transform.rotation) as EffectWithParent;
            effect.from = transform;
            effect.transform.localScale *= scale;
        } else if (accumulatedTime > effect1FinishedAt && !effect2Appeared) {
            effect2Appeared = true;
            var effect = Instantiate(effect2, transform.position, transform.rotation) as EffectWithParent;
            effect.from = transform;
            effect.transform.localScale *= scale;
        } else if (accumulatedTime > effect3StartedAt && !effect3Appeared) {
            effect3Appeared = true;
            var effect = Instantiate(effect3, transform.position, transform.rotation) as EffectWithParent;
            effect.from = transform;
            effect.transform.localScale *= scale;
        }else if (accumulatedTime >= effect3FinishedAt) {
            Destroy(gameObject);
        }
	}
}

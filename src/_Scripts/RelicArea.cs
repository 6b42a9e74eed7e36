/*
 * A pedestal that accepts relics of its own color and raises a pillar when one arrives. Start
 * tints the mesh from relicColor and records the pillar's resting position. Trigger events count
 * the matching relics inside. When the count goes from 0 to 1, the relic is frozen, parented to
 * the pillar and passed to the Rise coroutine, which first glides the relic to relicPos and then
 * lifts the pillar. IsActivated reports whether any matching relic is inside.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RelicArea : MonoBehaviour
{

    [SerializeField]
    private Transform relicPos;
    [SerializeField]
    private GameObject pillar;
    [SerializeField]
    private AudioClip riseSound;
    [SerializeField]
    private AudioClip runePlacedSound;
    private Vector3 startingPos;
    [SerializeField]
    private float elivatedHeight;
    private MeshRenderer renderer;


    private int relicCount;
    [SerializeField]
    private RelicColor _relicColor = RelicColor.Red;

    public RelicColor relicColor
    {
        get
        {
            return _relicColor;
        }

        private set
        {
            _relicColor = value;
        }
    }

    void Start()
    {
        renderer = GetComponent<MeshRenderer>();

        Color color = new Color();
        color.r = ((int)relicColor >> 0) & 0xff;
        color.g = ((int)relicColor >> 8) & 0xff;
        color.b = ((int)relicColor >> 16) & 0xff;
        color.a = 1.0f;
        renderer.material.color = color;

        // The rise target is measured from this recorded position, so running Rise again never
        // lifts the pillar above startingPos.y + elivatedHeight.
        startingPos = pillar.transform.position;
    }

    public bool IsActivated() {
        return relicCount > 0;
    }

    IEnumerator Rise(Relic relic)
    {
        AudioSource.PlayClipAtPoint(runePlacedSound, Camera.main.transform.position, 0.5f);
        float maxSpeed = 0.4f;
        // At 0.4 units per second the relic needs 2.5 seconds to cover one unit. The 0.001
        // tolerance ends the loop once MoveTowards lands on the target.
        while((relic.transform.position - relicPos.position).magnitude > 0.001f)
        {
            relic.transform.position = Vector3.MoveTowards(relic.transform.position, relicPos.position, maxSpeed * Time.deltaTime);
            yield return new WaitForEndOfFrame();
        }

        maxSpeed = 0.3f;
        Vector3 goal = new Vector3(pillar.transform.position.x, startingPos.y + elivatedHeight, pillar.transform.position.z);
        AudioSource.PlayClipAtPoint(riseSound, Camera.main.transform.position);
        // Only upward travel is checked, so the loop ends at once if the pillar already sits at or
        // above the goal. The relic is now a child of the pillar, so it rides up with it.
        while ((goal.y - pillar.transform.position.y) > 0.001f)
        {
            pillar.transform.position = Vector3.MoveTowards(pillar.transform.position, goal, maxSpeed * Time.deltaTime);
            yield return new WaitForEndOfFrame();
        }
    }

    void OnTriggerEnter(Collider other)
    {
        Relic relic = other.GetComponent<Relic>();
        if (relic && relic.relicColor == relicColor)
        {
            relicCount++;
            // Only the first matching relic starts the sequence; later ones just raise the count.
            // A relic that enters after the count has dropped back to 0 starts the sequence again.
            if(relicCount == 1)
            {
                Color color = renderer.material.color;
                renderer.material.color = color;

				// Freezing removes the relic's Rigidbody, so physics does not fight the
				// coroutine's position changes.
				relic.Freeze();
				relic.transform.parent = pillar.transform;

				StartCoroutine (Rise (relic));
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        Relic relic = other.GetComponent<Relic>();
        if (relic && relic.relicColor == relicColor)
        {
            relicCount--;
            if (relicCount == 0)
            {
                Color color = renderer.material.color;
                renderer.material.color = color;
            }
        }
    }
}

/*
 * A colored relic that can lose its Rigidbody and later regain one. Setting relicColor caches the
 * Rigidbody's mass, drag, angular drag and constraints, tints the mesh, and shows the child object
 * that matches the color. After DisablePhysics or Freeze destroys the Rigidbody, EnablePhysics
 * rebuilds one from those cached values. CanBeCarried reports whether a Rigidbody is present.
 */
using UnityEngine;

[System.Serializable]
public enum RelicColor
{
    /// <summary>
    /// Each value packs red, green and blue bytes at bits 0, 8 and 16, which Init and RelicArea
    /// unpack.
    /// </summary>
    Blue    = (0x000000ff << 16),
    Red     = (0x000000ff << 0),
    Green   = (0x000000ff << 8),
    Yellow  = (0x0000ffff << 0),
    Purple  = (0x00ff00ff << 0)
};
public class Relic : MonoBehaviour
{
    private Rigidbody rigidbody;
    private float mass;
    private float liniarDrag;
    private float angularDrag;
    private RigidbodyConstraints constraints;
    [SerializeField]
    private GameObject blue;
    [SerializeField]
    private GameObject green;
    [SerializeField]
    private GameObject yellow;
    [SerializeField]
    private GameObject red;
    [SerializeField]
    private GameObject purple;

    [SerializeField]
    private RelicColor _relicColor = RelicColor.Red;

    public RelicColor relicColor
    {
        get
        {
            return _relicColor;
        }

        set
        {
            _relicColor = value;
            // Init runs only through this setter, so the Rigidbody settings are cached only after
            // a color has been assigned.
            Init();
        }
    }

    private void Init() {
		rigidbody = GetComponent<Rigidbody> ();
		mass = rigidbody.mass;
		liniarDrag = rigidbody.drag;
		angularDrag = rigidbody.angularDrag;
		constraints = rigidbody.constraints;

		Color color = new Color();
		// Example: Yellow is 0xffff, which gives r = 255, g = 255 and b = 0.
		color.r = ((int)relicColor >> 0 ) & 0xff;
		color.g = ((int)relicColor >> 8 ) & 0xff;
		color.b = ((int)relicColor >> 16 ) & 0xff;
		GetComponent<MeshRenderer> ().material.color = color;
		SetChildren ();
    }

    public void EnablePhysics()
    {
        // Adds a Rigidbody only when none is present, so repeated calls do not stack components.
        if(!rigidbody)
        {
            rigidbody = gameObject.AddComponent<Rigidbody>();
            rigidbody.mass = mass;
            rigidbody.drag = liniarDrag;
            rigidbody.angularDrag = angularDrag;
            rigidbody.constraints = constraints;
        }
    }
    private void SetChildren() {
		// All five children are hidden first, so exactly one stays visible for a named color and
		// none for any other value.
		blue.SetActive (false);
		green.SetActive (false);
		yellow.SetActive (false);
		red.SetActive (false);
		purple.SetActive (false);
		switch (relicColor) {
		case RelicColor.Blue:
			blue.SetActive (true); break;
		case RelicColor.Red:
			red.SetActive (true); break;
		case RelicColor.Green:
			green.SetActive (true); break;
		case RelicColor.Yellow:
			yellow.SetActive (true); break;
		case RelicColor.Purple:
			purple.SetActive (true); break;
		default: break;
		}
    }
    public void DisablePhysics()
    {
        if(rigidbody)
        {
            Destroy(rigidbody);
            rigidbody = null;
        }
    }

    public void Freeze()
    {
        if (rigidbody)
        {
            // Velocity is cleared before the component is destroyed; afterwards the relic no
            // longer moves under physics and CanBeCarried returns false.
            rigidbody.velocity = Vector3.zero;
            DisablePhysics();
        }
    }

    public bool CanBeCarried()
    {
        // Unity's Object-to-bool conversion makes this true only while a live Rigidbody is
        // attached.
        return rigidbody;
    }
}

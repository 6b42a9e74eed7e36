/*
 * Plays grid sprite-sheet animations on every Renderer under this object and chooses which one
 * runs from movement, carrying and fire state. Start builds one material copy per animation per
 * renderer, each with its sheet texture and a tiling scale of one cell. It then subscribes to
 * Movement and CarryItems events found in parents. Setting animationNr swaps the whole material
 * set, and Update advances a frame counter and moves each material's texture offset to the current
 * cell. Index 3 is used while on fire, 2 while carrying, 1 while moving and 0 otherwise.
 */
using System;
using UnityEngine;

public class SpriteAnimator : MonoBehaviour
{
	[Serializable]
	class MySpriteAnimator
	{
        /// <summary>
        /// Describes one sheet of width columns by height rows. The last emptyFrames cells are
        /// skipped, and each frame lasts frameTime seconds.
        /// </summary>
        public Texture spriteSheet;
		public int width;
		public int height;
        public int emptyFrames = 0;
		public float frameTime = 0.1f;
	}
    [SerializeField]
    AudioClip burnSound;
    [SerializeField]
    MySpriteAnimator[] animation;
    Material[][] materials;
    float time;
    Renderer[] renderers;
    int _animationNr = 0;
    bool isCarrying;
    bool onFire;
    bool isMoving;

    public int animationNr
    {
        get
        {
            return _animationNr;
        }

        set
        {
            // Requires Start to have built the materials and value to be a valid index into
            // animation.
            _animationNr = value;
            for (int i = 0; i < renderers.Length; i++)
            {
                renderers[i].material = materials[value][i];
            }
        }
    }

    void Start()
	{
		renderers = GetComponentsInChildren<Renderer> ();
		materials = new Material[animation.Length][];
		for (int i = 0; i < materials.Length; i++)
		{
			materials[i] = new Material[renderers.Length];
		}
		for (int j = 0; j < animation.Length; ++j)
		{
			for (int i = 0; i < renderers.Length; i++)
			{
                materials[j][i] = new Material(renderers[i].material);
				materials [j][i].SetTexture ("_MainTex", animation [j].spriteSheet);
				materials [j][i].SetTextureScale("_MainTex", new Vector2(1.0f / animation [j].width, 1.0f / animation [j].height));
			}
		}
        // Reassigning the current index applies the materials for index 0 before any event fires.
        animationNr = animationNr;

        Movement movement = GetComponentInParent<Movement>();
        if (movement)
        {
            movement.MovementEvent += OnMove;
        }

        CarryItems items = GetComponentInParent<CarryItems>();
        if(items)
        {
            items.PickEvent += OnPickUp;
            items.ThrowEvent += OnThrow;
        }
    }

    public void LitFire()
    {
        onFire = true;
        if(animationNr != 3)
        {
            animationNr = 3;
            AudioSource.PlayClipAtPoint(burnSound, Camera.main.transform.position);
        }
    }

    public void KillFire()
    {
        onFire = false;
        if (animationNr != 0)
        {
            animationNr = 0;
        }
    }

    void OnPickUp()
    {
        isCarrying = true;
        if (animationNr != 2)
        {
            animationNr = 2;
        }
    }

    void OnThrow()
    {
        isCarrying = false;
        // Returns to index 0 only when the character is not burning; a burning character keeps
        // index 3.
        if (animationNr != 0 && onFire == false)
        {
            animationNr = 0;
        }
    }

    void OnMove(bool isMoving)
    {
        this.isMoving = isMoving;
        // Fire and carrying take precedence, so movement changes the animation only when neither
        // is active.
        if (!isCarrying && !onFire)
        {
            if (isMoving)
            {
                if(animationNr != 1)
                {
                    animationNr = 1;
                }
            }
            else
            {
                if(animationNr != 0)
                {
                    animationNr = 0;
                }
            }
        }
    }

    void Update()
    {
		// The carrying animation advances only while moving, so it holds still when the character
		// stands.
		if (!isCarrying || isMoving) {
			time += Time.deltaTime / animation [animationNr].frameTime;
			// Example: width 4, height 2 and emptyFrames 1 give 7 playable frames. A time of 5.3
			// gives x = 1 and y = 1, which becomes 2 after the step below, so the offset is (0.25,
			// 1 - 0.5 * 2 = 0).
			if (time >= animation [animationNr].width * animation [animationNr].height - animation[animationNr].emptyFrames) {
				time -= animation [animationNr].width * animation [animationNr].height - animation[animationNr].emptyFrames;
			}
			int x = (int)time % animation [animationNr].width;
			int y = (int)time / animation [animationNr].width;
            // Texture offsets count from the bottom edge, so the top row needs y = 1 to start one
            // cell height below 1.
            y += 1;
			foreach (Renderer renderer in renderers)
            {
				renderer.material.SetTextureOffset ("_MainTex", new Vector2 (renderer.material.mainTextureScale.x * x
					, 1.0f - renderer.material.mainTextureScale.y * y));
			}
		}
    }
}

/*
 * Drives one displayed part that is either a static sprite or a Spine skeleton, using either
 * SkeletonAnimation or a Mecanim-driven SkeletonAnimator, and branches every call on m_SpriteType
 * and m_SpineType. SetSpine creates the skeleton child and caches its renderer, and the scale,
 * order, skin, visibility and animation calls then act on it. Flash sets "_FlashAmount" to 0.5 on
 * the active material, the flash sprite and the case renderers, and OnFlashOut fades it back to
 * zero over a shared m_FlashTime. Init must run first, because IsReadyToFlash only becomes true
 * there and Reset clears it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine;


public class PartSprite : MonoBehaviour {
    //Current Sprite Type of this image
    public SpriteType m_SpriteType;
    public SpineType m_SpineType;
    //This Sprite Renderer in Image
    public SpriteRenderer m_SpriteRenderer;
    //Flash renderer
    public SpriteRenderer m_FlashSpriteRenderer;

    /// <summary>
    /// Extra sprite renderers whose "_FlashAmount" is faded in step with the main image; Flash and
    /// Reset index this array directly.
    /// </summary>
    public SpriteRenderer[] m_CaseSpriteRenders;

    public Spine.Unity.SkeletonAnimation m_SkeletonAnim;
    public Spine.Unity.SkeletonAnimator m_SkeletonAnimator;
    //Reference to Image GameObject
    public GameObject m_ImageObj;

    public GameObject m_ShadowObject;

    public MeshRenderer m_MeshRender;
    public MeshRenderer m_ShadowMeshRenderer;

    private Animator m_Animator;

    /// <summary>
    /// Only one completed callback and one event callback are stored, so each PlayAnimation call
    /// replaces those of the previous call on every track.
    /// </summary>
    private AnimationCompletedCallback m_AnimCompletedCallback;
    private AnimationEventCallback m_AnimEventCallback;

    /// <summary>
    /// Becomes true inside the first pass of OnFlashOut, which runs as soon as StartCoroutine is
    /// called, so later Flash branches in the same call see it and start no second fade.
    /// </summary>
    private bool isRunningFlashOut = false;
    private bool IsReadyToFlash = true;

    /// <summary>
    /// Countdown shared by every running OnFlashOut; Flash sets it to 0.5 and each fade step lowers
    /// it.
    /// </summary>
    private float m_FlashTime = 0.5f;

    /// <summary>
    /// Reset runs first and leaves IsReadyToFlash false, so the flag must be set again afterwards;
    /// otherwise every OnFlashOut would exit at once.
    /// </summary>
    public void Init() {
        Reset();
        IsReadyToFlash = true;

        if (m_ShadowObject != null) {
            SetupShadow();
        }
    }
    //Local Scale on X Y Z
    public void SetLocalScale(Vector3 v) {
        // Static images scale the sprite renderer's transform; any other sprite type is treated as
        // Spine and picks the component from m_SpineType.
        if (m_SpriteType == SpriteType.STATIC) {
            m_SpriteRenderer.transform.localScale = v;
        } else if (m_SpineType == SpineType.SKELETON_ANIMATION) {
            m_SkeletonAnim.transform.localScale = v;

        } else {
            m_SkeletonAnimator.transform.localScale = v;
        }
    }
    //Set Sprite
    public void SetSprite(Sprite sp) {
        // A null sprite leaves the current image and flash state untouched.
        if (sp == null) {
            return;
        }

        if (m_SpriteRenderer != null) {
            m_SpriteRenderer.sprite = sp;
            // The flash overlay mirrors the main sprite so the white flash keeps the same shape.
            SetFlashSprite(sp);

            // Any exception from clearing the flash is swallowed, so the sprite swap itself still
            // stands.
            try {
                SetFlashAmount(0.0f);
                isRunningFlashOut = false;
            } catch {
            }

        }
    }
    //Set Spine
    public void SetSpine(string name, SpineType st) {
        // m_SpineType changes here but m_SpriteType does not; callers must set that themselves for
        // the Spine branches elsewhere to apply.
        m_SpineType = st;
        if (st == SpineType.SKELETON_ANIMATION) {
            if (m_SkeletonAnim != null) {
                // This destroys the old spine object under this transform, as in the animator
                // branch below.
                Destroy(m_SkeletonAnim.gameObject);
            }

            // The new child is placed at the local origin with unit scale, so SetLocalScale and
            // SetSpinePosition later work relative to this parent.
            GameObject spineObj = Instantiate(SpriteManager.Instance.GetPrefabByName(name));
            spineObj.name = name;
            spineObj.transform.SetParent(transform);
            spineObj.transform.localPosition = new Vector3(0, 0, 0);
            spineObj.transform.localScale = new Vector3(1, 1, 1);

            m_SkeletonAnim = spineObj.GetComponent<Spine.Unity.SkeletonAnimation>();
            // m_MeshRender is replaced with the new skeleton's renderer, so Flash and Reset use
            // the new material.
            m_MeshRender = m_SkeletonAnim.GetComponent<MeshRenderer>();

            m_ImageObj = spineObj;

        } else {
            if (m_SkeletonAnimator != null) {
                //Same asset does not need to instantiate again
                if (m_SkeletonAnimator.name == name) {
                    return;
                }
                Destroy(m_SkeletonAnimator.gameObject);
            }

            GameObject spineObj = Instantiate(SpriteManager.Instance.GetPrefabByName(name));
            spineObj.name = name;
            spineObj.transform.SetParent(transform);
            spineObj.transform.localPosition = new Vector3(0, 0, 0);
            spineObj.transform.localScale = new Vector3(1, 1, 1);

            m_SkeletonAnimator = spineObj.GetComponent<Spine.Unity.SkeletonAnimator>();
            // Caching the Animator here keeps GetAnimator from returning the destroyed skeleton's
            // Animator.
            m_Animator = m_SkeletonAnimator.GetComponent<Animator>();

            m_MeshRender = m_SkeletonAnimator.GetComponent<MeshRenderer>();
            m_ImageObj = spineObj;
        }
    }
    //Set Spine Skin
    public void SetSpineSkin(string skinName) {
        if (m_SpriteType != SpriteType.SPINE) {
            return;
        }

        if (m_SpineType == SpineType.SKELETON_ANIMATION) {
            m_SkeletonAnim.skeleton.SetSkin(skinName);
        } else {
            m_SkeletonAnimator.skeleton.SetSkin(skinName);
        }
    }
    /// <summary>
    /// Unlike the other setters this does not check m_SpriteType, so it needs a skeleton component
    /// of the current m_SpineType.
    /// </summary>
    public void SetSpinePosition(Vector3 pos) {
        if (m_SpineType == SpineType.SKELETON_ANIMATION) {
            m_SkeletonAnim.transform.localPosition = pos;
        } else {
            m_SkeletonAnimator.transform.localPosition = pos;
        }
    }
    /// <summary>
    /// Works through GetAnimator, which looks up the Animator on m_SkeletonAnimator whatever
    /// m_SpineType is.
    /// </summary>
    public void SetAnimatorLayer(int layerIndex, float weight) {
        GetAnimator().SetLayerWeight(layerIndex, weight);
    }

    /// <summary>
    /// Spine images toggle the whole skeleton object; static images only disable the renderer, so
    /// the GameObject and any coroutines on it keep running.
    /// </summary>
    public void SetActiveImage(bool isActive) {
        if (m_SpriteType == SpriteType.SPINE) {
            if (m_SpineType == SpineType.SKELETON_ANIMATION) {
                m_SkeletonAnim.gameObject.SetActive(isActive);
            } else {
                m_SkeletonAnimator.gameObject.SetActive(isActive);
            }

        } else {
            if (m_SpriteRenderer != null) {
                m_SpriteRenderer.enabled = isActive;
            }
        }
    }
    //Set Sorting Order
    public void SetOrder(int sortingOrder) {
        // Static images have no effect here; the mesh renderer is looked up again on each call
        // rather than taken from m_MeshRender.
        if (m_SpriteType == SpriteType.SPINE) {
            if (m_SpineType == SpineType.SKELETON_ANIMATION) {
                m_SkeletonAnim.GetComponent<MeshRenderer>().sortingOrder = sortingOrder;
            } else {
                m_SkeletonAnimator.GetComponent<MeshRenderer>().sortingOrder = sortingOrder;
            }
        }
    }
    public void SetSortingLayer(string layerName) {
        if (m_SpriteType == SpriteType.SPINE) {
            if (m_SpineType == SpineType.SKELETON_ANIMATION) {
                m_SkeletonAnim.GetComponent<MeshRenderer>().sortingLayerName = layerName;
            } else {
                m_SkeletonAnimator.GetComponent<MeshRenderer>().sortingLayerName = layerName;
            }
        }
    }
    /// <summary>
    /// For Spine, only the two listed skeleton types act; any other m_SpineType value changes
    /// nothing. The static branch has no null check on m_SpriteRenderer.
    /// </summary>
    public void ShowImage(bool isShow) {
        if (m_SpriteType == SpriteType.SPINE) {
            if (m_SpineType == SpineType.SKELETON_ANIMATION) {
                m_SkeletonAnim.gameObject.SetActive(isShow);
            } else
            if (m_SpineType == SpineType.SKELETON_ANIMATOR) {
                m_SkeletonAnimator.gameObject.SetActive(isShow);
            }
        } else {
            m_SpriteRenderer.enabled = isShow;
        }
    }

    //Play an animation on Skeleton Animation
    public void PlayAnimation(string anim, bool isLoop = true, int trackIndex = 0, AnimationCompletedCallback completedCallback = null, AnimationEventCallback eventCallback = null) {
        if (m_SpriteType != SpriteType.SPINE) {
            return;
        }

        // Only the SkeletonAnimation path is used here, so with a SkeletonAnimator and no
        // m_SkeletonAnim this returns silently.
        if (m_SkeletonAnim == null) {
            return;
        }

        m_AnimCompletedCallback = completedCallback;
        m_AnimEventCallback = eventCallback;
        //End current animations
        m_SkeletonAnim.state.ClearTrack(trackIndex);
        //Add completed event listener
        m_SkeletonAnim.state.Complete -= AnimationCompleted;
        m_SkeletonAnim.state.Complete += AnimationCompleted;
        //Add event listener
        m_SkeletonAnim.state.Event -= AnimationEventTrigger;
        m_SkeletonAnim.state.Event += AnimationEventTrigger;

        // The track was cleared first, so the new animation starts at once instead of mixing from
        // the old one.
        m_SkeletonAnim.state.SetAnimation(trackIndex, anim, isLoop);
    }
    public void TriggerAnim(string triggerName) {
        if (m_SpriteType != SpriteType.SPINE) {
            return;
        }
        if (m_SpineType != SpineType.SKELETON_ANIMATOR) {
            return;
        }

        // Each trigger looks up the Animator again instead of using the cached m_Animator.
        m_SkeletonAnimator.gameObject.GetComponent<Animator>().SetTrigger(triggerName);
    }
    //Animation Event Callback
    private void AnimationEventTrigger(TrackEntry trackEntry, Spine.Event e) {
        if (m_AnimEventCallback != null) {
            m_AnimEventCallback(trackEntry, e);
        }
    }
    //Animation Complete Callback
    private void AnimationCompleted(TrackEntry trackEntry) {
        if (m_AnimCompletedCallback != null) {
            m_AnimCompletedCallback(trackEntry);
        }
    }

    //Flash
    public void Flash() {

        // Each image kind starts its own fade only when its object is active in the hierarchy,
        // since Unity cannot start a coroutine on an inactive object.
        if (m_SpriteType == SpriteType.STATIC) {
            if (isRunningFlashOut == false && m_SpriteRenderer != null) {
                SetFlashAmount(0.5f);
                m_FlashTime = 0.5f;
                if (m_SpriteRenderer.gameObject.activeInHierarchy) {
                    StartCoroutine(OnFlashOut());
                }
            }
        }

        if (m_SpriteType == SpriteType.SPINE) {
            if (isRunningFlashOut == false) {
                // The Spine material is set directly, as SetFlashAmount only touches the separate
                // flash sprite.
                GetMeshRenderer().material.SetFloat("_FlashAmount", 0.5f);
                m_FlashTime = 0.5f;

                if (this.GetMeshRenderer().gameObject.activeInHierarchy) {
                    StartCoroutine(OnFlashOut());
                }
            }
        }

        for (int i = 0; i < m_CaseSpriteRenders.Length; i++) {
            SpriteRenderer renderer = m_CaseSpriteRenders[i];
            if (isRunningFlashOut == false && renderer != null) {
                SetFlashAmount(0.5f);
                m_FlashTime = 0.5f;
                if (renderer.gameObject.activeInHierarchy) {
                    StartCoroutine(OnFlashOut());
                }
            }
        }
    }

    //Set Flash Sprite
    public void SetFlashSprite(Sprite sp) {
        if (m_FlashSpriteRenderer == null) {
            return;
        }

        m_FlashSpriteRenderer.sprite = sp;
    }
    //Set Flash Amount
    public void SetFlashAmount(float flashAmount) {
        if (m_FlashSpriteRenderer == null) {
            return;
        }

        // Zero hides the overlay and a positive value shows it; a negative value, as the last fade
        // step can give, leaves visibility unchanged while still writing the value.
        if (flashAmount == 0) {
            m_FlashSpriteRenderer.gameObject.SetActive(false);
        }
        if (flashAmount > 0) {
            m_FlashSpriteRenderer.gameObject.SetActive(true);
        }

        m_FlashSpriteRenderer.material.SetFloat("_FlashAmount", flashAmount);
    }

    //Please execute when images are finished changing.
    public void Reset() {
        // StopAllCoroutines ends every coroutine on this component, and the cleared IsReadyToFlash
        // makes any fade started before the next Init stop at its first step.
        IsReadyToFlash = false;
        StopAllCoroutines();
        isRunningFlashOut = false;
        if (m_SpriteType == SpriteType.STATIC) {
            if (m_SpriteRenderer != null) {
                SetFlashAmount(0);
            }
        }

        if (m_SpriteType == SpriteType.SPINE) {
            // Goes through GetMeshRenderer, so a Spine part needs a skeleton assigned before Reset
            // runs.
            GetMeshRenderer().material.SetFloat("_FlashAmount", 0.0f);
        }

        for (int i = 0; i < m_CaseSpriteRenders.Length; i++) {
            SpriteRenderer renderer = m_CaseSpriteRenders[i];
            if (renderer != null) {
                renderer.material.SetFloat("_FlashAmount", 0.0f);
            }
        }
    }

    //Flash Out Effect
    IEnumerator OnFlashOut() {
        // Each step subtracts deltaTime / 0.15, so the 0.5 start runs out after 0.075 s of summed
        // frame time; at 60 fps, about 0.0167 s a frame, each step takes off about 0.111, so the
        // flash lasts about five steps.
        float moveRate = 0.15f;


        while (m_FlashTime > 0) {
            // Checked at each step, so clearing IsReadyToFlash stops the fade and falls through to
            // the zeroing below.
            if (IsReadyToFlash == false) {
                break;
            }
            m_FlashTime -= (Time.deltaTime / moveRate);
            if (m_SpriteType == SpriteType.STATIC) {
                SetFlashAmount(m_FlashTime);
            } else {
                GetMeshRenderer().material.SetFloat("_FlashAmount", m_FlashTime);
            }

            for (int i = 0; i < m_CaseSpriteRenders.Length; i++) {
                SpriteRenderer renderer = m_CaseSpriteRenders[i];
                if (renderer != null) {
                    renderer.material.SetFloat("_FlashAmount", m_FlashTime);
                }
            }

            isRunningFlashOut = true;
            // The wait is taken from Yielders, and the loop condition is checked again after it.
            yield return Yielders.Get(0.002f);
        }

        // The last step can leave m_FlashTime below zero, so every material is set to exactly zero
        // here and the static overlay is hidden.
        if (m_SpriteType == SpriteType.STATIC) {
            SetFlashAmount(0);
        } else {
            GetMeshRenderer().material.SetFloat("_FlashAmount", 0.0f);
        }

        for (int i = 0; i < m_CaseSpriteRenders.Length; i++) {
            SpriteRenderer renderer = m_CaseSpriteRenders[i];
            if (renderer != null) {
                renderer.material.SetFloat("_FlashAmount", 0.0f);
            }
        }

        // The flag clears when a coroutine runs to its end; StopAllCoroutines in Reset skips
        // this line, so Reset clears the flag itself.
        isRunningFlashOut = false;
    }
    /// <summary>
    /// Lazily cached; it assumes m_SkeletonAnimator is set when nothing is cached yet.
    /// </summary>
    public Animator GetAnimator() {
        if (m_Animator == null) {
            m_Animator = m_SkeletonAnimator.GetComponent<Animator>();
        }
        return m_Animator;
    }
    public MeshRenderer GetMeshRenderer() {
        // Only Spine parts are looked up; for static parts this returns whatever m_MeshRender
        // already holds, which may be null.
        if (m_MeshRender == null && m_SpriteType == SpriteType.SPINE) {
            if (m_SpineType == SpineType.SKELETON_ANIMATION) {
                m_MeshRender = m_SkeletonAnim.GetComponent<MeshRenderer>();
            } else {
                m_MeshRender = m_SkeletonAnimator.GetComponent<MeshRenderer>();
            }
        }
        return m_MeshRender;
    }

    public void SetupShadow() {
        // Reading .material gives this renderer its own material instance, so the black colour and
        // 0.5 alpha affect this shadow only.
        m_ShadowMeshRenderer = m_ShadowObject.GetComponent<MeshRenderer>();
        m_ShadowMeshRenderer.material.SetColor("_ShadowColor", Color.black);
        m_ShadowMeshRenderer.material.SetFloat("_ShadowAlpha", 0.5f);
    }

    public GameObject GetImageObj() {
        // For Spine this is the child created by SetSpine; for static parts it is the sprite
        // renderer's own object.
        if (m_SpriteType == SpriteType.SPINE) {
            return m_ImageObj;

        } else {
            return m_SpriteRenderer.gameObject;
        }
    }
}

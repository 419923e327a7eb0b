/*
 * Trigger box that links weapon or projectile colliders to the hurt boxes of living objects. A
 * non-blue box entering a blue box of another tag reports that box's owner to its own parent. A
 * LivingObjectController parent gets OnWeaponHit, and a ProjectileController parent gets OnHit.
 * The tag copied in SetParent decides which side a box belongs to.
 */
using UnityEngine;

public class HitBoxController : MonoBehaviour
{
    public bool isBlueBox = false;
    private LivingObjectController parentLO = null;
    private ProjectileController parentPC = null;

    private Collider thisCollider = null;

    private bool active = true;

    /// <summary>
    /// Needs Awake to have cached the collider; disabling the collider also stops new trigger
    /// events.
    /// </summary>
    public void SetActive(bool val)
    {
        active = val;
        thisCollider.enabled = val;
    }

    public void SetParent(LivingObjectController par)
    {
        parentLO = par;
        // Hits register only against a different tag, so the parent must be tagged before this
        // call.
        this.tag = par.tag;
    }

    public void SetParent(ProjectileController par)
    {
        parentPC = par;
        this.tag = par.tag;
    }

    public LivingObjectController GetParentLO()
    {
        return parentLO;
    }

    public void OnTriggerEnter(Collider other)
    {
        if (!active || isBlueBox)
            return;

        if (this.tag == other.tag)  // Same side!
            return;

        HitBoxController otherhit = other.GetComponent<HitBoxController>();
        if (otherhit == null)
            return;

        // Only hurt boxes owned by a living object count; hits on other weapon boxes or unowned
        // blue boxes are ignored.
        if (! otherhit.isBlueBox || otherhit.GetParentLO () == null)
            return;
            
        Vector3 collisionPoint = other.transform.position;
        if (parentLO != null)
        {
            parentLO.OnWeaponHit(otherhit.GetParentLO(), collisionPoint);
        }

        if (parentPC != null)
        {
            parentPC.OnHit(otherhit.GetParentLO(), collisionPoint);
        }
    }

    // Use this for initialization
    void Awake()
    {
        thisCollider = GetComponent<Collider>();
    }

    void Start()
    {
        active = true;

        // Unity raises trigger events only when one of the colliders has a Rigidbody. A kinematic
        // one without gravity is added so triggers fire without physics moving the box.
        if (GetComponent<Rigidbody>() == null)
        {
            Rigidbody r = gameObject.AddComponent<Rigidbody>();
            r.isKinematic = true;
            r.useGravity = false;
        }
    }

    void Update()
    {

    }
}

/*
 * A warhead that starts its fireball billboard animation after the base start-up and otherwise
 * keeps the base behaviour.
 */
using UnityEngine;

public class FireballWarheadController : WarheadController
{
    public BillboardEffect fireballBillboard;

    protected override void Start()
    {
        base.Start();

        fireballBillboard.StartAnim();
    }
}

using UnityEngine;

/// <summary>
/// An enemy tank: attacks like the jeep (JeepController.AttackHeli), with Enemy_Rocket rounds in its
/// ammo box and usually a turret to turn.
/// </summary>
public class TankController : JeepController
{
}

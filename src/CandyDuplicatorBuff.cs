/*
 * A candy-duplication buff. Init sets its type, and both hooks broadcast the duplication rate,
 * with no listener required, after the HUD change. Only the activation event name has the "SNAKE."
 * prefix, so listeners must subscribe to each string exactly as written.
 */
using UnityEngine;

public class CandyDuplicatorBuff : BuffBase
{
    public int candyDuplicationRate;

    protected override void Init()
    {
        buffType = BuffManager.EBuffType.CANDY_DUPLICATOR;
    }

    protected override void OnBuffActivated()
    {
        EventManager<int>.Broadcast("SNAKE.BUFF_CANDY_DUPLICATOR_ACTIVATED", candyDuplicationRate, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    protected override void OnBuffDeactivated()
    {
        EventManager<int>.Broadcast("BUFF_CANDY_DUPLICATOR_DEACTIVATED", candyDuplicationRate, MessengerMode.DONT_REQUIRE_LISTENER);
    }
}

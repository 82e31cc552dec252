/*
 * Refills the board after a short pause with input locked, then reshuffles if no move remains, and
 * only then releases the lock.
 */
using System.Collections;
using UnityEngine;

namespace ProjectN.Game
{
    public partial class StageLogic
    {
        public void RegenBlock()
        {
            StartCoroutine(DoRegen());
        }

        private IEnumerator DoRegen()
        {
            // The lock is raised before the first yield, so taps during the pause, refill and
            // reshuffle are all dropped by Notify.
            InputLock = true;

            yield return new WaitForSeconds(0.2f);
            yield return regenLogic.RunRegen();

            if (relocationLogic != null)
            {
                if (relocationLogic.NeedRelocation())
                {
                    yield return relocationLogic.RunRelocation();
                }
            }

            InputLock = false;
        }
    }
}

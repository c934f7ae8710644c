/*
 * Stops the effect of an active scene object named particleName if one exists and carries a
 * PooledParticle. When either is missing it does nothing, and it always finishes.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace zaltanix.idlechoco
{
    [ActionCategory("Tutorial")]
    [Tooltip("stops a particle")]
    public class StopPooledParticle : FsmStateAction
    {
        public string particleName;

        public override void OnEnter()
        {
            var gameObj = GameObject.Find(particleName);
            if (gameObj != null)
            {
                var particle = gameObj.GetComponent<PooledParticle>();
                if(particle != null)
                {
                    particle.effect.Stop();
                }

            }
            Finish();
        }
    }
}

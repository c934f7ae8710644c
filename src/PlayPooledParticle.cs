/*
 * Takes an object from the shared pool by particleName, moves it to the fixed worldPosition set on
 * the action, plays its PooledParticle effect and finishes without waiting for the effect to end.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace zaltanix.idlechoco
{
    [ActionCategory("Tutorial")]
    [Tooltip("Plays a pooled particle at a specified position")]
    public class PlayPooledParticle : FsmStateAction
    {
        public string particleName;
        public Vector3 worldPosition;

        public override void OnEnter()
        {
            PooledParticle particle = GameObjectPool.instance.getObject(particleName, true).GetComponent<PooledParticle>();
            particle.transform.position = worldPosition;
            particle.effect.Play();

            Finish();
        }
    }
}

/*
 * Moves a projectile straight along its forward axis each frame and removes it once it has
 * travelled m_DeadDistance. On any collision it spawns the optional explosion prefab, damages and
 * pushes every zombie and prop within m_ExplosiveRange of the impact point, and destroys itself.
 * Targets that reach zero HP are killed or knocked loose, and targets already dead get the push
 * again; the push shrinks with distance and, for props, is divided by their mass. The game
 * controller is found by object name in Start, and without it a collision only spawns the
 * explosion and destroys the projectile.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZombieDefence
{
    public class ProjectileAI : MonoBehaviour
    {
        public GameObject m_ExplosivePrefab;
        private ZombieDefenceGameController m_GameController;
        /// <summary>
        /// Total distance travelled so far, compared with m_DeadDistance.
        /// </summary>
        private float m_MoveDistance;

        public float m_Speed = 30f;
        public int m_HitPoint = 10;
        public Vector3 m_HitForce = new Vector3(10f, 30f, 10f);
        public Vector3 m_HitMinForce = new Vector3(1f, 3f, 1f);
        public Vector3 m_HitTorque = new Vector3(0f, 0f, 0f);
        public Vector3 m_HitMinTorque = new Vector3(0f, 0f, 0f);
        public float m_HitToDeathSeconds = 1f;
        public float m_DeadDistance = 1000f;
        public float m_ExplosiveRange = 10f;

        // Use this for initialization
        void Start ()
        {
            GameObject gameControllerObject = GameObject.Find("ZombieDefenceGameController");
            if (gameControllerObject != null)
            {
                m_GameController = gameControllerObject.GetComponent<ZombieDefenceGameController>();
            }
        }

        // Update is called once per frame
        void Update ()
        {
            // With the default speed 30 and m_DeadDistance 1000, the projectile lasts about 33
            // seconds of game time.
            float addMoveDistance = m_Speed * Time.deltaTime;
	        m_MoveDistance += addMoveDistance;
	        if(m_MoveDistance >= m_DeadDistance)
            {
                Destroy(gameObject);
                return;
            }
            // Position is set directly, not moved through the physics engine.
            transform.position = transform.position + transform.forward * addMoveDistance;
        }

        void OnCollisionEnter(Collision collisionInfo)
        {
            if (m_ExplosivePrefab != null)
            {
                GameObject go = GameObject.Instantiate(m_ExplosivePrefab);
                go.transform.position = transform.position;
            }
            
            if (m_GameController != null)
            {
                HitZombies();
                HitProps();
            }
            Destroy(gameObject);
        }

        void OnTriggerEnter(Collider other)
        {
            // Passing through a trigger that carries AmmoBoxAI calls its GetWeapon; the projectile
            // is not destroyed here and keeps flying.
            AmmoBoxAI ammoBoxAI = other.GetComponent<AmmoBoxAI>();
            if(ammoBoxAI != null)
            {
                ammoBoxAI.GetWeapon();
            }
        }

        void HitZombies()
        {
            Transform root = m_GameController.GetCharacterRoot();
            ZombieAI[] zombies = root.GetComponentsInChildren<ZombieAI>();
            // Squared distances avoid a square root for each zombie; only zombies strictly inside
            // the range are chosen.
            float sqrRange = m_ExplosiveRange * m_ExplosiveRange;
            List<ZombieAI> selectedZombies = new List<ZombieAI>();
            foreach (ZombieAI zombie in zombies)
            {
                float sqrDistance = Vector3.SqrMagnitude(zombie.transform.position - transform.position);
                if (sqrDistance < sqrRange)
                    selectedZombies.Add(zombie);
            }
            foreach (ZombieAI zombie in selectedZombies)
            {
                bool applyForce = false;
                if (!zombie.dead)
                {
                    // Damage applies only to living zombies. A zombie brought to 0 HP or below
                    // starts its death countdown and then gets the push.
                    zombie.HP -= m_HitPoint;
                    if (zombie.HP <= 0)
                    {
                        zombie.DieAfterSeconds(m_HitToDeathSeconds);
                        applyForce = true;
                    }
                }
                else
                {
                    // Zombies already dying get the push again without more damage.
                    applyForce = true;
                }
                if(applyForce)
                {
                    Rigidbody rigidBody = zombie.gameObject.GetComponent<Rigidbody>();
                    if (rigidBody != null)
                    {
                        float magnitude = Vector3.Magnitude(zombie.transform.position - transform.position);
                        // ratio falls from 1 at the impact point to 0 at the edge of the range; at
                        // 5 of 10 it is 0.5.
                        float ratio = 1f - magnitude / m_ExplosiveRange;
                        Vector3 forceDirection = (zombie.transform.position - transform.position).normalized;
                        // Each axis of the unit direction is scaled by the larger of the minimum
                        // and the distance-scaled force; with the defaults at ratio 0.5 the scales
                        // are 5, 15 and 5.
                        forceDirection.x *= Mathf.Max(m_HitMinForce.x, m_HitForce.x * ratio);
                        forceDirection.y *= Mathf.Max(m_HitMinForce.y, m_HitForce.y * ratio);
                        forceDirection.z *= Mathf.Max(m_HitMinForce.z, m_HitForce.z * ratio);
                        // The vertical part is made positive so a hit always lifts upward, even
                        // when the impact comes from above.
                        forceDirection.y = Mathf.Abs(forceDirection.y);
                        rigidBody.AddForce(forceDirection, ForceMode.Impulse);

                        // Torque on each axis is the larger of the minimum and the scaled torque;
                        // with both defaults at zero, no spin is added.
                        Vector3 torqueDirection = m_HitMinTorque;
                        torqueDirection.x = Mathf.Max(m_HitMinTorque.x, m_HitTorque.x * ratio);
                        torqueDirection.y = Mathf.Max(m_HitMinTorque.y, m_HitTorque.y * ratio);
                        torqueDirection.z = Mathf.Max(m_HitMinTorque.z, m_HitTorque.z * ratio);
                        rigidBody.AddTorque(torqueDirection, ForceMode.Impulse);
                    }
                }
            }
        }
        void HitProps()
        {
            // Same selection and push as HitZombies, but for the props under the props root.
            Transform root = m_GameController.GetPropsRoot();
            PropAI[] props = root.GetComponentsInChildren<PropAI>();
            float sqrRange = m_ExplosiveRange * m_ExplosiveRange;
            List<PropAI> selectedProps = new List<PropAI>();
            foreach(PropAI prop in props)
            {
                float sqrDistance = Vector3.SqrMagnitude(prop.transform.position - transform.position);
                if (sqrDistance < sqrRange)
                    selectedProps.Add(prop);
            }
            foreach(PropAI prop in selectedProps)
            {
                bool applyForce = false;
                if (!prop.dead)
                {
                    prop.HP -= m_HitPoint;
                    if (prop.HP <= 0)
                    {
                        // A prop at 0 HP or below is released by OnHit and then pushed.
                        prop.OnHit();
                        applyForce = true;
                    }
                }
                else
                {
                    applyForce = true;
                }
                if (applyForce)
                {
                    Rigidbody rigidBody = prop.gameObject.GetComponent<Rigidbody>();
                    if (rigidBody != null)
                    {
                        float magnitude = Vector3.Magnitude(prop.transform.position - transform.position);
                        float ratio = 1f - magnitude / m_ExplosiveRange;
                        float mass = prop.Mass;
                        Vector3 forceDirection = (prop.transform.position - transform.position).normalized;
                        // Dividing by PropAI.Mass makes heavier props move less: mass 2 halves
                        // each impulse and mass 0.5 doubles it.
                        forceDirection.x *= Mathf.Max(m_HitMinForce.x, m_HitForce.x * ratio) / mass;
                        forceDirection.y *= Mathf.Max(m_HitMinForce.y, m_HitForce.y * ratio) / mass;
                        forceDirection.z *= Mathf.Max(m_HitMinForce.z, m_HitForce.z * ratio) / mass;
                        forceDirection.y = Mathf.Abs(forceDirection.y);
                        rigidBody.AddForce(forceDirection, ForceMode.Impulse);

                        Vector3 torqueDirection = m_HitMinTorque;
                        torqueDirection.x = Mathf.Max(m_HitMinTorque.x, m_HitTorque.x * ratio) / mass;
                        torqueDirection.y = Mathf.Max(m_HitMinTorque.y, m_HitTorque.y * ratio) / mass;
                        torqueDirection.z = Mathf.Max(m_HitMinTorque.z, m_HitTorque.z * ratio)  /mass;
                        rigidBody.AddTorque(torqueDirection, ForceMode.Impulse);
                    }
                }
            }
        }
        /// <summary>
        /// Reads and writes m_Speed, so a change takes effect from the next frame's movement.
        /// </summary>
        public float speed
        {
            get { return m_Speed; }
            set { m_Speed = value; }
        }
    }
}

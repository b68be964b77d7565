// Stand-in for Unity's UnityEngine.AI (NavMesh as one flat rectangle at y = 0, NavMeshAgent), written for this project's callers.
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public enum NavMeshPathStatus
    {
        PathComplete,
        PathPartial,
        PathInvalid
    }

    public struct NavMeshHit
    {
        public Vector3 position;
    }

    public struct NavMeshTriangulation
    {
        public Vector3[] vertices;
    }

    public class NavMeshPath
    {
        public Vector3[] corners { get; internal set; } = new Vector3[0];
        public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        private static float _minX, _minZ, _maxX, _maxZ, _spacing;

        // An empty rectangle or a spacing of 0 means no ground.
        internal static void SetGround(float minX, float minZ, float maxX, float maxZ, float spacing)
        {
            _minX = minX;
            _minZ = minZ;
            _maxX = maxX;
            _maxZ = maxZ;
            _spacing = spacing;
        }

        private static bool HasGround => _spacing > 0 && (_maxX > _minX || _maxZ > _minZ);

        public static int GetAreaFromName(string areaName)
        {
            // Every name gives 0 here, whereas Unity returns the area's index, or -1 for an
            // unknown name.
            return 0;
        }

        // The ground's grid points.
        public static NavMeshTriangulation CalculateTriangulation()
        {
            // Only grid points are returned, with no triangle indices, unlike Unity's
            // triangulation of the actual mesh.
            var vertices = new List<Vector3>();
            if (HasGround)
            {
                int countX = (int)System.MathF.Floor((_maxX - _minX) / _spacing + 1e-4f);
                int countZ = (int)System.MathF.Floor((_maxZ - _minZ) / _spacing + 1e-4f);
                for (int i = 0; i <= countX; i++)
                {
                    for (int j = 0; j <= countZ; j++)
                    {
                        vertices.Add(new Vector3(_minX + i * _spacing, 0, _minZ + j * _spacing));
                    }
                }
            }

            return new NavMeshTriangulation { vertices = vertices.ToArray() };
        }

        // A straight line when both ends are on the ground.
        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            // areaMask is ignored, and no route around obstacles or partial path is ever produced,
            // unlike Unity.
            bool found = OnGround(sourcePosition) && OnGround(targetPosition);
            path.corners = found ? new[] { sourcePosition, targetPosition } : new Vector3[0];
            path.status = found ? NavMeshPathStatus.PathComplete : NavMeshPathStatus.PathInvalid;
            return found;
        }

        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit();
            if (!HasGround)
            {
                return false;
            }

            var nearest = Clamp(sourcePosition);
            if (Vector3.Distance(sourcePosition, nearest) > maxDistance)
            {
                return false;
            }

            hit.position = nearest;
            return true;
        }

        internal static bool OnGround(Vector3 p)
        {
            return HasGround && p.x >= _minX && p.x <= _maxX && p.z >= _minZ && p.z <= _maxZ;
        }

        // Nearest point of the ground (unchanged x/z when there is none).
        internal static Vector3 Clamp(Vector3 p)
        {
            if (!HasGround)
            {
                return new Vector3(p.x, 0, p.z);
            }

            return new Vector3(System.Math.Clamp(p.x, _minX, _maxX), 0, System.Math.Clamp(p.z, _minZ, _maxZ));
        }
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public bool updateRotation = true;
        private Vector3 _destination;
        private bool _hasDestination;
        private Vector3 _velocity;
        private bool _velocitySet;

        public Vector3 destination
        {
            get => _destination;
            set
            {
                _destination = value;
                _hasDestination = true;
            }
        }

        // Set by a caller, it moves the agent on the next step instead of the destination.
        public Vector3 velocity
        {
            get => _velocity;
            set
            {
                _velocity = value;
                _velocitySet = true;
            }
        }

        public float remainingDistance
        {
            get
            {
                if (!_hasDestination)
                {
                    return 0f;
                }

                var position = transform.position;
                return Vector3.Distance(new Vector3(position.x, 0, position.z), new Vector3(_destination.x, 0, _destination.z));
            }
        }

        public Vector3 steeringTarget => _destination;

        /// <summary>
        /// Agents move only when this is called; in Unity, agents move by themselves every frame.
        /// </summary>
        internal static void StepAll(float dt)
        {
            foreach (var agent in FindObjectsOfType<NavMeshAgent>())
            {
                if (agent.enabled && dt > 0)
                {
                    agent.Step(dt);
                }
            }
        }

        private void Step(float dt)
        {
            var position = transform.position;
            Vector3 move = Vector3.zero;
            if (_velocitySet)
            {
                move = _velocity * dt;
                _velocitySet = false;
            }
            else if (_hasDestination)
            {
                var toTarget = new Vector3(_destination.x - position.x, 0, _destination.z - position.z);
                // The agent moves at full speed from the first step, with no acceleration or
                // stopping distance, unlike Unity's agent.
                move = toTarget.normalized * System.MathF.Min(speed * dt, remainingDistance);
                _velocity = move * (1f / dt);
            }
            else
            {
                _velocity = Vector3.zero;
            }

            transform.position = NavMesh.Clamp(position + move);
            move.y = 0;
            if (updateRotation && move.sqrMagnitude > 1e-8f)
            {
                transform.forward = move;
            }
        }
    }
}

/*
 * Gives a test entity a pathfinder that never moves it. It reports zero distance to the
 * destination and no path. Its path is a two-point array from the entity's current position to the
 * world origin. Every other IPathfinder member throws NotImplementedException, so code given this
 * pathfinder can only use those three queries.
 */
using System;
using RALRENOR.Pathfinding;
using UnityEngine;
using UnityEngine.AI;

namespace RALRENOR.AI {
    public class DumbPathfinder : IPathfinder {
        /// <summary>
        /// GetPath reads this on every call, so the path's start follows the entity's position at
        /// that moment, not its position at construction.
        /// </summary>
        private TestEntity m_entity;
        
        public DumbPathfinder(TestEntity e) {
            m_entity = e;
        }
        public void WarpTo(float x, float y, float z) {
            throw new NotImplementedException();
        }

        public bool MoveTo(float x, float y, float z) {
            throw new NotImplementedException();
        }

        public void Stop() {
            throw new NotImplementedException();
        }

        public Vector3 GetVelocity() {
            throw new NotImplementedException();
        }

        public float GetSpeed() {
            throw new NotImplementedException();
        }

        public void SetSpeed(float speed) {
            throw new NotImplementedException();
        }

        public float GetAngularSpeed() {
            throw new NotImplementedException();
        }

        public void SetAngularSpeed(float speed) {
            throw new NotImplementedException();
        }

        public void Disable() {
            throw new NotImplementedException();
        }

        public void Enable() {
            throw new NotImplementedException();
        }

        public bool IsEnabled() {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Always zero, as if the entity were already at its destination.
        /// </summary>
        public float GetDistanceToDestination() {
            return 0;
        }

        public NavMeshPath GetNavPath() {
            throw new NotImplementedException();
        }

        public Vector3 GetNextPosition() {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Always false. GetPath does not depend on this value.
        /// </summary>
        public bool HasPath() {
            return false;
        }

        public bool PathPending() {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Each call builds a new array. The second point is always Vector3.zero: an entity at
        /// (5,0,3) gets the segment (5,0,3) to (0,0,0).
        /// </summary>
        public Vector3[] GetPath() {
            return new[] {m_entity.GetPos(), Vector3.zero};
        }

        public void SetCollisionRadius(float radius) {
            throw new NotImplementedException();
        }

        public void SetAgentType(int agentType) {
            throw new NotImplementedException();
        }

        public int GetAgentType() {
            throw new NotImplementedException();
        }

        public float GetCollisionRadius() {
            throw new NotImplementedException();
        }

        public void OverridePath(NavMeshPath path) {
            throw new NotImplementedException();
        }

        public NavMeshPath DirtyCalculatePath(Vector3 startPos, Vector3 endPos) {
            throw new NotImplementedException();
        }

        public bool IsStopped() {
            throw new NotImplementedException();
        }

        public void SetAvoidancePriority(int priority) {
            throw new NotImplementedException();
        }

        public int GetAvoidancePriority() {
            throw new NotImplementedException();
        }
    }
}

namespace RALRENOR.AI {
    public static class IAIActionListExtensions {
        /// <summary>
        /// Calls Calculate on each action in list order.
        /// </summary>
        public static void CalculateActions(this IAIActionList ActionList) {
            for (int i = 0; i < ActionList.Actions.Count; i++) {
                ActionList.Actions[i].Calculate();
            }
        }
    }

}

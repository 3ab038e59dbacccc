/*
 * Runs Calculate on every action of a list, in index order.
 */
namespace RALRENOR.AI {
    public static class IAIActionListExtensions {
        public static void CalculateActions(this IAIActionList actionList) {
            for (int i = 0; i < actionList.Actions.Count; i++) {
                actionList.Actions[i].Calculate();
            }
        }
    }

}

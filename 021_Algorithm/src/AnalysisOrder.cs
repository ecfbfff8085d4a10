/*
 * Builds an analysis whose one known group kind is an order group: CreateGroup makes it for group
 * type 14, initialising it and adding it to the analysis's groups, and GetOrderGroup later reads
 * back the first group in that list.
 */
using System.Windows;
using ObdeVio;
using System.Runtime.CompilerServices;
namespace Algorithm {
    public class AnalysisOrder : Analysis {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string GetFileName() {
            return "AnalysisOrder";
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public OrderGroup GetOrderGroup() {
            if (Groups.Count==0) {
                return null;
            }
            // The "as" cast yields null when the first group is not an OrderGroup.
            OrderGroup group = Groups[0] as OrderGroup;
            return group;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Group CreateGroup(int grouptype) {
            switch (grouptype) {
                case 14:
                    return CreateOrderGroup();
            }
            // Every other group type produces no group.
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private OrderGroup CreateOrderGroup() {
            OrderGroup groupOrder = new OrderGroup();
            InitGroup(groupOrder);
            AddGroup(groupOrder);
            return groupOrder;
        }

    }
}

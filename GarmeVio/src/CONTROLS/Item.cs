/*
 * Nested Item pairs a display name with two integers, Value and G; only Name shows when the item
 * is turned into text.
 */
namespace GarmeVio.CONTROLS
{
    public partial class DeploymentCreateFromMenu
    {
        public class Item
        {
            public string Name;
            public int Value;
            public int G;
            public Item(string name, int value, int g)
            {
                Name = name;
                Value = value;
                G = g;
            }


            /// <summary>
            /// Any control or formatting that calls ToString shows Name alone, never Value or G.
            /// </summary>
            public override string ToString()
            {
                return Name;
            }
        }
    }
}

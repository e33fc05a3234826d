using System.Collections.Generic;

namespace AdditionalExtensionMethods
{
    public static class Extensions
    {
        /// <summary>
        /// Drops the first element, shifts the rest left and puts value last.
        /// </summary>
        public static void ShiftAppend(this float[] array, float value)
        {
            if (array.Length == 0)
                return;

            System.Array.Copy(array, 1, array, 0, array.Length - 1);
            array[array.Length - 1] = value;
        }

        public static float AverageEx(this float[] array)
        {
            if (array.Length == 0)
                return 0f;

            float sum = 0f;
            for (int i = 0; i < array.Length; i++)
                sum += array[i];

            return sum / array.Length;
        }

        /// <summary>
        /// The schedule's cycles, in key order.
        /// </summary>
        public static int[] ToIntArray(this SortedDictionary<int, List<GameActions>> schedule)
        {
            int[] keys = new int[schedule.Count];
            schedule.Keys.CopyTo(keys, 0);
            return keys;
        }

        /// <summary>
        /// One row per cycle, in key order, holding up to width actions; empty cells are None.
        /// </summary>
        public static GameActions[,] To2DGameActionsArray(this SortedDictionary<int, List<GameActions>> schedule, int width)
        {
            GameActions[,] data = new GameActions[schedule.Count, width];
            int row = 0;
            foreach (List<GameActions> actions in schedule.Values)
            {
                for (int i = 0; i < actions.Count && i < width; i++)
                    data[row, i] = actions[i];
                row++;
            }

            return data;
        }

        /// <summary>
        /// Refills the schedule from the keys and rows written by ToIntArray and
        /// To2DGameActionsArray.
        /// </summary>
        public static void From2DGameActionsArray(this SortedDictionary<int, List<GameActions>> schedule, int[] keys, GameActions[,] data)
        {
            schedule.Clear();
            for (int row = 0; row < keys.Length; row++)
            {
                List<GameActions> actions = new List<GameActions>();
                for (int i = 0; i < data.GetLength(1) && data[row, i] != GameActions.None; i++)
                    actions.Add(data[row, i]);
                schedule[keys[row]] = actions;
            }
        }
    }
}

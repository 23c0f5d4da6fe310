/*
 * Keeps a list of servers that the host fills and prints it as a numbered table. The columns are
 * the properties of the first server's type that carry ServerInfoFormatAttribute, using each
 * attribute's Label as the header and its ValuePadding as the field width. ReadCommands turns
 * console lines into the UpdateFromMaster, UpdateServerInfo and GameStart events. The handlers,
 * not this class, refill Servers and call RefreshView. A join row number indexes Servers as
 * RefreshView last sorted it, so it matches the printed table until the list changes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace LannoRix.CubeMon
{
    /// <summary>
    /// Prints the server list as a table and turns the commands typed on the console into its events.
    /// </summary>
    public class ConsoleServerListView : IServerListView
    {
        public readonly List<IServerInfo> Servers = new List<IServerInfo>();

        public event GameStartEventHandler GameStart;

        public event EventHandler UpdateFromMaster;

        public event EventHandler UpdateServerInfo;

        /// <summary>
        /// Prints the servers sorted, rows numbered from 1, one column for each formatted property.
        /// </summary>
        public void RefreshView()
        {
            // Sorts with the default comparer, so the server info type's own comparison decides
            // the order; RuleTests expects a server with a ping to sort before one without.
            Servers.Sort();
            if (Servers.Count == 0)
            {
                Console.WriteLine("no servers");
                return;
            }
            List<PropertyInfo> columns = new List<PropertyInfo>();
            // Every row is read through these PropertyInfos, so all entries must share the first
            // entry's runtime type for GetValue to succeed.
            foreach (PropertyInfo property in Servers[0].GetType().GetProperties())
                if (property.IsDefined(typeof(ServerInfoFormatAttribute), true))
                    columns.Add(property);

            Console.WriteLine(Row("#", columns, column => Format(column).Label));
            for (int i = 0; i < Servers.Count; i++)
                Console.WriteLine(Row((i + 1).ToString(), columns, column => column.GetValue(Servers[i], null)));
        }

        private static ServerInfoFormatAttribute Format(PropertyInfo column)
        {
            return (ServerInfoFormatAttribute)Attribute.GetCustomAttribute(column, typeof(ServerInfoFormatAttribute));
        }

        private static string Row(string number, List<PropertyInfo> columns, Func<PropertyInfo, object> cell)
        {
            // Right-aligns the row number in three characters, so row 1 prints as "  1" and the
            // header prints as "  #".
            StringBuilder row = new StringBuilder(String.Format("{0,3}", number));
            foreach (PropertyInfo column in columns)
                row.Append(' ').AppendFormat("{0," + Format(column).ValuePadding + "}", cell(column));
            return row.ToString();
        }

        /// <summary>
        /// Reads commands until quit or the end of input; a command that fails prints its message.
        /// </summary>
        public void ReadCommands(TextReader input)
        {
            string line;
            while ((line = input.ReadLine()) != null)
            {
                // Splitting on spaces while dropping empty entries makes "join  2" give ["join",
                // "2"] and makes a blank line give no words.
                string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                    continue;
                try
                {
                    switch (words[0])
                    {
                        case "quit":
                            return;
                        case "update":
                            UpdateFromMaster?.Invoke(this, EventArgs.Empty);
                            break;
                        case "refresh":
                            UpdateServerInfo?.Invoke(this, EventArgs.Empty);
                            break;
                        case "join":
                            int row;
                            // Rows are 1-based, so with two servers "join 0" and "join 3" both
                            // throw, and the catch prints the message.
                            if (words.Length < 2 || !int.TryParse(words[1], out row) || row < 1 || row > Servers.Count)
                                throw new ArgumentException("no such row: " + line);
                            // Words after the row number become game arguments: "join 2 -x -y"
                            // passes ["-x", "-y"], and "join 1" passes an empty array.
                            string[] arguments = new string[words.Length - 2];
                            Array.Copy(words, 2, arguments, 0, arguments.Length);
                            GameStart?.Invoke(this, new GameStartEventArgs(Servers[row - 1].Socket.ToString(), arguments));
                            break;
                        default:
                            Console.WriteLine("commands: update, refresh, join N [game arguments], quit");
                            break;
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(Program.Describe(e));
                }
            }
        }
    }
}

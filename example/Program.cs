using System;
using System.Globalization;
using System.Linq;
using Briraria.Delo.Abstractions.ExtProt;
using Briraria.Delo.Common;
using Briraria.Delo.DB;
using Briraria.Delo.Utils;
using Briraria.Delo96.Api;
using ServiceOperationStub = Briraria.Delo.Model.ServiceOperationStub;

namespace Briraria.Delo96.Example
{
    /// <summary>
    /// Starts the application as its host would and runs what the command line asks:
    ///   (nothing)               what the start registered
    ///   cmd NAME key=value...   a named command: its count (Execute) and the value it selects
    ///                           (FetchScalar), then its arguments with the outputs
    ///   save FILE.json          the save of a change set (see ChangeSetFile), then what it saved
    ///                           and the audit records the save wrote
    ///   op NAME arg...          a service operation, its arguments in the order it declares
    ///                           ("null" or a missing last one gives null), then its result as JSON
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            try
            {
                using var context = Host.Start(Host.LoadConfiguration());
                if (args.Length == 0)
                    return Describe();
                switch (args[0])
                {
                    case "cmd":
                        return RunCommand(args[1], args.Skip(2).ToArray());
                    case "save":
                        return Save(args[1]);
                    case "op":
                        Console.WriteLine(JsonConverter.Serialize(InvokeOperation(args[1], args.Skip(2).ToArray())));
                        return 0;
                    default:
                        Console.Error.WriteLine($"Неизвестная команда: {args[0]}");
                        return 2;
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
                return 1;
            }
        }

        private static int Describe()
        {
            var asm = typeof(Startup).Assembly;
            Console.WriteLine($"Сущностей: {EntitiesFactory.EntityTypes.Count()}");
            Console.WriteLine($"Правил сохранения (TRIT): {EntitiesFactory.EntityTypes.Count(t => EntitiesFactory.GetTritType(t) != null)}");
            Console.WriteLine($"Сортировка JOURNAL по умолчанию: {EntitiesFactory.GetDefaultOrderBy(typeof(Briraria.Delo96.Api.Entities.JOURNAL_Entity))}");
            Console.WriteLine($"Команд в словаре: {CmdDescManager.Names("default").Count()}");
            Console.WriteLine($"Действие после изменений: {(PostChangeActions.IsRegistered(asm.FullName) ? "зарегистрировано" : "нет")}");
            Console.WriteLine($"Распознаватели родителей: DAPI {PapiHeadResover.DapiCount}, PAPI {PapiHeadResover.PapiCount}");
            Console.WriteLine($"Пользователь: {WorkContext.Current.User()?.SURNAME_PATRON}");
            return 0;
        }

        private static int Save(string path)
        {
            var changes = ChangeSetFile.Read(path);
            changes.Save();
            // A view context has no key: it is printed as it was given.
            foreach (var e in changes.Entities)
                Console.WriteLine(ChangeSetFile.Describe((e.Meta.KeyColumns.Length > 0 ? EntityHelper.Load<EntityBase>(e.Ref, LoadOptions.Reload) : null) ?? e));
            if (WorkContext.Current.ExtProt is ExtProtJournalStandIn journal)
                foreach (var r in journal.Records)
                    Console.WriteLine($"Протокол: {r.Info}");
            return 0;
        }

        /// <summary>The service operation of that name, as the host finds it.</summary>
        public static ServiceOperationStub FindOperation(string name) =>
            new MetadataRegistrator().GetServiceOperations().FirstOrDefault(o => o.Name == name)
                ?? throw new ArgumentException($"Нет операции {name}.");

        /// <summary>Runs a service operation as the host does, in the current context, with its
        /// arguments given as text and converted to the types it declares.</summary>
        public static object InvokeOperation(string name, params string[] args)
        {
            var op = FindOperation(name);
            if (args.Length > op.Arguments.Count)
                throw new ArgumentException($"Операция {name} ожидает аргументов: {op.Arguments.Count}.");
            var values = op.Arguments.Select((a, i) => ConvertArgument(i < args.Length ? args[i] : null, a.Value)).ToArray();
            return op.Invoke(WorkContext.Current, values);
        }

        private static object ConvertArgument(string text, Type type)
        {
            if (text == null || text == "null")
                return null;
            var target = Nullable.GetUnderlyingType(type) ?? type;
            return target == typeof(string) ? text : Convert.ChangeType(text, target, CultureInfo.InvariantCulture);
        }

        public static int RunCommand(string name, string[] pairs)
        {
            var arguments = new CmdArguments();
            foreach (var p in pairs)
            {
                int eq = p.IndexOf('=');
                arguments[p.Substring(0, eq)] = eq < p.Length - 1 ? p.Substring(eq + 1) : null;
            }
            // The value the command selects, as a caller of FetchScalar reads it, in a transaction
            // undone before the command runs. A command class gives FetchScalar what its Execute
            // gives, and what it writes outside the database no rollback undoes: it runs once.
            var head = WorkContext.Current.Head;
            bool clr = CmdDescManager.Find(name)?.ClrType != null;
            object value;
            head.BeginDbTran();
            try
            {
                value = clr ? null : head.FetchScalar(name, new CmdArguments(arguments));
            }
            finally
            {
                head.Rollback();
            }
            int result = head.Execute(name, arguments);
            if (clr)
                value = result;
            Console.WriteLine($"{name}: {result}, значение: {value}");
            foreach (var kv in arguments)
                Console.WriteLine($"  {kv.Key} = {kv.Value}");
            return 0;
        }
    }
}

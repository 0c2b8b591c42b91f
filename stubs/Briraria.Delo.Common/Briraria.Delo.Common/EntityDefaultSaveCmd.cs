// Replacement for the framework library Briraria.Delo.Common (not served by any registry): a
// dictionary command "X_Entity$Added|Modified|Deleted" bound to this class writes the row of
// entity X from the command's arguments the default way (the columns of its table among them).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Briraria.Delo.Common
{
    /// <summary>A CLR command that is told the name it is run under.</summary>
    public interface INamedClrCmd
    {
        string CommandName { set; }
    }

    public sealed class EntityDefaultSaveCmd : IClrCmd, INamedClrCmd
    {
        public string CommandName { private get; set; }

        public int Execute(IHead head, IDictionary<string, object> args)
        {
            int i = CommandName?.IndexOf('$') ?? -1;
            var type = i > 0 ? EntitiesFactory.EntityTypes.FirstOrDefault(t => t.Name == CommandName.Substring(0, i)) : null;
            if (type == null)
                throw AppTrace.Err("Команда {0}: не найдена сущность.", CommandName);
            var entity = (EntityBase)Activator.CreateInstance(type, true);
            foreach (var kv in args)
                entity.SetVal(kv.Key, kv.Value);
            // A null on a changed row is written too: the fresh entity does not count it changed.
            if (CommandName.EndsWith("$Modified"))
                foreach (var kv in args.Where(a => a.Value == null))
                    entity._DirtyFields.Add(kv.Key);
            // A new row's temporary (negative) key is no key to store: the table's default gives it one.
            if (CommandName.EndsWith("$Added") && entity.Meta.KeyColumns is { Length: 1 } keys && entity[keys[0]] is long key && key < 0)
                entity.SetVal(keys[0], null);
            switch (CommandName.Substring(i + 1))
            {
                case "Added": entity._State = EntityStateEnum.New; break;
                case "Modified": entity._State = EntityStateEnum.Modified; break;
                case "Deleted": entity._State = EntityStateEnum.Deleted; break;
                default: throw AppTrace.Err("Команда {0}: неизвестное действие.", CommandName);
            }
            EntityHelper.DefaultSave(entity);
            return 1;
        }
    }
}

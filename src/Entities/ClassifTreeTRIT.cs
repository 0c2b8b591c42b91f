using System;
using System.Collections.Generic;
using System.Linq;
using Briraria.Delo.Common;

namespace Briraria.Delo96.Api.Entities
{
	/// <summary>
	/// Класс для реализации собственного поведения классифакторов иерахического типа
	/// </summary>
	[Serializable]
	public abstract class ClassifTreeTRIT<T> : ClassifTRIT<T> where T : ClassifTree
	{
		public ClassifTreeTRIT(T entity, T original) : base(entity, original)
		{
		}

		private IEnumerable<T> _kindredsInTIL;

		/// <summary>
		/// Элементы в TIL с тем же PARENT_DUE, что и у Classif
		/// или если у Classif PARENT_DUE IS NULL, Элементы PARENT_DUE в TIL IS NULL.
		/// </summary>
		protected IEnumerable<T> KindredsInTIL
		{
			get
			{
				if (_kindredsInTIL == null)
				{
					_kindredsInTIL = TIL.OfType<IEntityTRIT>().Select(trit => trit.Entity).OfType<T>();
				}
				return _kindredsInTIL;
			}
		}

		private IEnumerable<T> _childrenInTIL;

		/// <summary>
		/// Элементы в TIL, которые являются потомками Classif.
		/// </summary>
		protected IEnumerable<T> ChildrenInTIL
		{
			get
			{
				if (_childrenInTIL == null)
				{
					// Children are entries of the same type whose DUE starts with this DUE,
					// compared case-insensitively; the entry itself is excluded. The result is
					// cached on first read, so children added to TIL later are not seen.
					_childrenInTIL = KindredsInTIL.Where(e => e.DUE != Classif.DUE && e.DUE.IndexOf(Classif.DUE, StringComparison.OrdinalIgnoreCase) == 0);
					var sm = GetSequenceMap();
					// A child may still carry the temporary DUE prefix or already the fixed one,
					// so both prefixes are searched. The union compares by reference, so an entity
					// matched by both prefixes appears once.
					if (sm.IsTemp(Classif.DUE))
					{
						object fixedDUE;
						if (sm.TryGetFixed(Classif.DUE, out fixedDUE) && fixedDUE is string)
						{
							_childrenInTIL = _childrenInTIL.Union(KindredsInTIL.Where(e => e.DUE != (string)fixedDUE && e.DUE.IndexOf((string)fixedDUE, StringComparison.OrdinalIgnoreCase) == 0), new EntityHelper.EntityByRefEqualityComparer<T>());
						}
					}
					else
					{
						var tempDUE = sm.FindTempId(Classif.DUE);
						if (tempDUE != null && tempDUE is string)
						{
							_childrenInTIL = _childrenInTIL.Union(KindredsInTIL.Where(e => e.DUE != (string)tempDUE && e.DUE.IndexOf((string)tempDUE, StringComparison.OrdinalIgnoreCase) == 0), new EntityHelper.EntityByRefEqualityComparer<T>());
						}
					}
				}
				return _childrenInTIL;
			}
		}

		private T _parent;
		/// <summary>
		/// Запись-родитель Classif.
		/// </summary>
		protected T Parent
		{
			get
			{
				if (Classif.PARENT_DUE == null)
				{
					return null; // Вершина "дерева" - родителя не имеет.
				}

				if (_parent != null)
				{
					return _parent;
				}

				// Для удломенной записи может быть нулевой.
				_parent = KindredsInTIL.FirstOrDefault(e => e.DUE == Classif.PARENT_DUE);

				if (_parent == null)
				{
					object fixedDUE;
					if (GetSequenceMap().TryGetFixed(Classif.PARENT_DUE, out fixedDUE) && fixedDUE is string)
					{
						_parent = KindredsInTIL.FirstOrDefault(e => e.DUE == (string)fixedDUE);
					}
				}

				if (_parent == null)
				{
					_parent = GetOriginal<T>(Classif.ParentRef);
				}

				if (_parent != null)
				{
					return _parent;
				}

				throw AppTrace.Err("Неизвестный внутренний код DUE предка.");
			}
		}

		/// <summary>
		/// Все изменения вносить в таком порядке:
		/// 1. CascadeUpdate у дочерних записей справочника.
		/// 2. Собственные изменения.
		/// </summary>
		public override void BeforeSave()
		{
			// A DUE is generated only for a new entry that has none, from a fresh sequence value
			// and PARENT_DUE. A DUE set by the caller is kept and checked below.
			if (string.IsNullOrEmpty(Classif.DUE) && Classif._State == EntityStateEnum.Created)
			{
				Classif.DUE = ClassifTree.CreateDue(GetSeq(), Classif.PARENT_DUE);
			}
			ValidateValueRequired(Classif["DUE"], "Внутренний код DUE");

			long truecode;
			if (Classif._State == EntityStateEnum.Created)
			{
				// Ниже действия, которые корректны в случае создания записи
				object dueObj = null;
				// For a new entry a missing PARENT_DUE is derived from DUE. A PARENT_DUE that was
				// given must equal the one derived from DUE, so the two can never disagree.
				if (!Classif.TryGetValue("PARENT_DUE", out dueObj) || dueObj == null)
				{
					Classif.PARENT_DUE = ClassifTree.GetParentDue(Classif.DUE);
				}

				if (Classif.PARENT_DUE != ClassifTree.GetParentDue(Classif.DUE))
				{
					throw AppTrace.Err("Не верное значение поля \"Внутренний код DUE родительской записи\".");
				}
			}

			ValidateValueNotChanged(Classif, "PARENT_DUE", "Внутренний код DUE родительской записи");

			if (ClassifTree.TryGetIsnFromDue(Classif.DUE, out truecode) == false)
			{
				throw AppTrace.Err("Поле \"Внутренний код DUE\" не соответсвует формату.");
			}

			if (Convert.ToInt64(Classif["ISN_NODE"]) == 0)
			{
				// ISN_NODE is filled only for new entries that have a parent, or for the root "0."
				// entry. If the numeric part of DUE is a temporary key it is reused, so DUE and
				// ISN_NODE stay linked through the same temporary key when they are fixed.
				if (Classif.PARENT_DUE != null || this.IsParentDueNullable)
				{
					if (Classif._State == EntityStateEnum.Created)
					{
						var sm = GetSequenceMap();
						if (sm.IsTemp(truecode))
						{
							Classif.ISN_NODE = truecode;
						}
						else
						{
							Classif.ISN_NODE = GetSeq();
						}
					}
				}
			}

			ValidateValueRequired(Classif["ISN_NODE"], "Внутренний код");
			ValidateValueNotChanged(Classif, "ISN_NODE", "Внутренний код");

			ValidateValueRequired(Classif["IS_NODE"], "Признак вершины");
			ValidateValueNotChanged(Classif, "IS_NODE", "Признак вершины");

			ValidateValueEnum(Classif.IS_NODE, "Признак вершины", null, 0, 1);

			ValidateValueNotChanged(Classif, "ISN_HIGH_NODE", "Внутренний код родительской записи");

			if (Classif.ISN_HIGH_NODE.HasValue && Classif.PARENT_DUE == null)
			{
				throw AppTrace.Err("Поле \"Внутренний код родительской записи\" не должно быть заполнено.");
			}

			ValidateValueNotChanged(Classif, "LAYER", "Уровень иерархии");

			base.BeforeSave();

			// When an entry is deleted, its children in TIL are reset to the default state, so
			// they are not saved on their own in this pass.
			if (Classif._State == EntityStateEnum.Deleted)
			{
				var childCollection = ChildrenInTIL;
				foreach (var child in childCollection)
				{
					if (child._State != default(EntityStateEnum))
					{
						child._State = default(EntityStateEnum);
					}
				}
			}

			// Перед тем как записать ссылки при удалении и объединении, имеет смысл сперва обновить ребенка.
			// Иначе он тоже пометится на удаление и не будет обновлен.
			CascadeUpdateChildrenBeforeSave();

			if (Classif._State != EntityStateEnum.Deleted)
			{
				foreach (var item in JoiningEntities)
				{
					if (item.IS_NODE != Classif.IS_NODE)
					{
						throw LogicTrace.Err("Нельзя объединять объекты разного вида (вершина/лист).");
					}
				}
			}


		}

		/// <summary>
		/// см. <see cref="EntityBase.Save"/>
		/// </summary>
		public override void Save()
		{
			List<T> saveChangedChildrens = null;

			// The descendants are read before base.Save while they still exist under this DUE
			// prefix. After the delete they are registered as changed.
			if (Classif._State == EntityStateEnum.Deleted)
			{
				var q = new Query<T>(LoadMode.Index);
				q.SetCriterion(e => e.DUE, Classif.DUE + "%");
				saveChangedChildrens = EntityHelper.Search(q);
			}

			base.Save();

			if (Classif._State == EntityStateEnum.Deleted && saveChangedChildrens != null)
			{
				foreach (var child in saveChangedChildrens)
				{
					EntityHelper.RegisterChanged(child.Ref);
				}
			}
		}

		/// <summary>
		/// Исправление временного DUE у связанных записей другого типа.
		/// </summary>
		public override void FixForeignKeys(EntityBase entity, SequenceMap map)
		{
			base.FixForeignKeys(entity, map);

			object dueObj;
			object tempObj;
			// This applies only to entities of another type that hold a non-empty DUE mapped to a
			// fixed value. Entities of type T get their DUE rewritten by FixPrimaryKey.
			if(!(entity is T) && entity.TryGetValue("DUE", out dueObj) && dueObj is string && !string.IsNullOrEmpty((string)dueObj) && map.TryGetFixed(dueObj, out tempObj) && tempObj is string)
			{
				entity.SetVal("DUE", tempObj);
			}
		}

		/// <summary>
		/// см. <see cref="Entity_TRIT.FixPrimaryKey"/>
		///
		/// Исправление DUE
		/// Оно должно обновляться сразу после записи (после вставки или обновления ссылки),
		/// потому как объект может использоваться дальше.
		/// </summary>
		public override void FixPrimaryKey(EntityBase entity, SequenceMap map)
		{
			base.FixPrimaryKey(entity, map);

			if (entity == Classif)
			{
				// PARENT_DUE is rebuilt from the unwound DUE, so it follows the parent's fixed
				// key.
				Classif.DUE = UnwindTempDue(Classif.DUE, map);
				Classif.PARENT_DUE = ClassifTree.GetParentDue(Classif.DUE);
			}
		}

		/// <summary>
		/// Получение реальных значений DUE для сохраняемой и дочерней для неё записи.
		/// </summary>
		protected string UnwindTempDue(string due, SequenceMap map)
		{
			string parent_due = ClassifTree.GetParentDue(due);
			if (parent_due != null && map.IsTemp(parent_due))
			{
				// Both the parent prefix and the node's own ISN are replaced when they are
				// temporary, and the DUE is rebuilt from them.
				parent_due = map.GetFixed(parent_due) as string;
			}
			long isn;
			if (ClassifTree.TryGetIsnFromDue(due, out isn) == false)
			{
				throw AppTrace.Err("Код DUE не соответсвует формату.");
			}
			if (map.IsTemp(isn))
			{
				isn = (long)map.GetFixed(isn);
			}

			string result = ClassifTree.CreateDue(isn, parent_due);
			// The temporary DUE is recorded and mapped to the real one only when something
			// changed. This lets later lookups by the old DUE, such as ChildrenInTIL, find the
			// fixed value.
			if (!due.Equals(result))
			{
				// Имитация do not clone - нужно для findWithFixed
				RegisterTempId(due);
				map.Fix(due, result);
			}
			return result;
		}

		/// <summary>
		/// При добавлении/изменении записи в справочнике необходимо добавить информацию в буфер изменений (вызвать <see cref="EntityHelper.RegisterChanged(ReferenceValue)"/>) для каждой записи справочника, чей DUE начитается с DUE текущей записи (т.е. чьим родителем является текущая).
		/// </summary>
		public override void AfterSave()
		{
			base.AfterSave();

			// The parent is loaded from storage after saving, so the checks run against its stored
			// state and not against TIL.
			if(Classif._State != EntityStateEnum.Deleted && Classif.PARENT_DUE != null)
			{
				var parent = EntityHelper.Load<T>(Classif.ParentRef);
				ValidateParentsCompatibility(parent);
			}

			// Every entry under this DUE prefix is registered as changed, including the entry
			// itself, because the server command may have changed DELETED on all of them.
			if (CascadeUpdateChildrenAfterSave())
			{
				var q = new Query<T>(LoadMode.Index);
				q.SetCriterion(e => e.DUE, Classif.DUE + "%");
				foreach (var e in EntityHelper.Search(q))
				{
					EntityHelper.RegisterChanged(e.Ref);
				}
			}

			if(Classif._State != EntityStateEnum.Deleted)
			{
				ValidateChildrensCompatibility();
			}
		}

		/// <summary>
		/// Должны быть отфильтрованы универсальным образом, но пусть для наглядности лежит здесь.
		/// </summary>
		protected virtual void CascadeUpdateChildrenBeforeSave()
		{
			// (Ошибка записи. Время факторною обработчика истекло.)
			// Бывает, что процедура вызывается несколько раз,
			// просто Classif._State в таком случае может быть Modified
			if (!Classif.IsState(EntityStateEnum.Created, EntityStateEnum.Modified))
			{
				return;
			}

			// The flag is passed down when an entry becomes logically deleted, either newly
			// created as deleted or changed from 0 to 1, or whenever the cascade rule asks for it.
			// In the rule case restoring is also passed down.
			if ((Classif.DELETED == 1 && (Classif._State == EntityStateEnum.Created || ClassifOrig.DELETED == 0)) ||
				GetRule<ClassifCascade_TRule>(Classif).CascadeUpdate_DELETED)
			{
				var childCollection = ChildrenInTIL;
				foreach (var child in childCollection)
				{
					child.DELETED = Classif.DELETED;
				}
			}
		}

		/// <summary>
		/// Должны быть отфильтрованы универсальным образом, но пусть для наглядности лежит здесь.
		/// </summary>
		protected virtual bool CascadeUpdateChildrenAfterSave()
		{
			bool result = false;
			// (Ошибка записи. Время факторною обработчика истекло.) Аналогично
			if (!Classif.IsState(EntityStateEnum.Created, EntityStateEnum.Modified))
			{
				return result;
			}

			if ((Classif.DELETED == 1 && (Classif._State == EntityStateEnum.Created || ClassifOrig.DELETED == 0)) ||
				GetRule<ClassifCascade_TRule>(Classif).CascadeUpdate_DELETED)
			{
				var args = new CmdArguments();
				args.Add("aTable", EntitiesFactory.GetEntityName(Classif));
				args.Add("due", Classif.DUE);

				WorkContext.Current.Head.Execute("ClassifTree_UpdateChildren_DELETED", args);
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Проверка совместимости свойств для записи, и родительской для неё записи.
		/// </summary>
		protected virtual void ValidateParentsCompatibility(T parent)
		{
			if (parent == null)
			{
				throw AppTrace.Err("Не найдена родительская запись справочника.");
			}

			if (Classif._State == EntityStateEnum.Created && parent.IsLeaf())
			{
				throw AppTrace.Err("Нельзя добавить дочернюю запись, т.к. родительская запись справочника является \"листом\".");
			}

			if (Classif._State == EntityStateEnum.Created && Classif.ISN_HIGH_NODE.HasValue && Classif.ISN_HIGH_NODE != parent.ISN_NODE)
			{
				throw AppTrace.Err("Не верное значение поля \"Внутренний код родительской записи\".");
			}

			// A deleted parent with ISN_NODE 0 does not block its children. Changing a child that
			// is not deleted is allowed unless DELETED itself was changed.
			if (parent.DELETED == 1 && parent.ISN_NODE != 0 && Classif.DELETED == 0)
			{
				if (Classif._State == EntityStateEnum.Created)
				{
					throw LogicTrace.Err("Нельзя добавить дочернюю запись, т.к. родительская запись справочника логически удалена.");
				}
				else if (IsFieldModified(Classif, "DELETED"))
				{
					throw LogicTrace.Err("Нельзя восстанавливать дочернюю запись, т.к. родительская запись справочника логически удалена.");
				}
			}
		}

		/// <summary>
		/// Условия:「Нельзя логически удалить родительскую запись справочника без логического удаления дочерней записи.」
		/// </summary>
		protected virtual void ValidateChildrensCompatibility()
		{
			// This applies only to a node that changes DELETED from 0 to 1 and has ISN_NODE other
			// than 0. Any child in storage that is not deleted blocks the change.
			if (!Classif.IsLeaf() &&
				Classif._State == EntityStateEnum.Modified && ClassifOrig.DELETED == 0 && Classif.DELETED == 1 &&
				Classif.ISN_NODE != 0)
			{
				var q = new Query<T>(LoadMode.ExactChildren);
				q.SetCriterion(e => e.DUE, Classif.DUE + "%");
				q.SetCriterion(e => e.DELETED, "0");
				EntityHelper.Search(q);
				if (q.SA.TotalRecords > 0)
				{
					throw LogicTrace.Err("Нельзя логически удалить родительскую запись справочника без логического удаления дочерней записи.");
				}
			}
		}

		#region Extended Entity Info

		/// <summary>
		/// Ключ упорядочивания записей по DUE.
		/// </summary>
		public override string OrderKey
		{
			// The "C" prefix followed by DUE sorts parents before their descendants, because a
			// parent's DUE is a prefix of each child's DUE.
			get { return "C" + Classif.DUE; }
		}

		#endregion

		#region IsParentDueNullable
		/// <summary>
		/// Признак, может ли запись иметь нулевое значение поля
		/// «Внутренний код DUE родительской записи».
		/// Выполняется для записи со значением DUE '0.'.
		/// </summary>
		protected virtual bool IsParentDueNullable
		{
			get { return (string)Classif["DUE"] == "0."; }
		}
		#endregion

		#region WeightCOMMON
		protected override void SaveWeight()
		{
			var head = WorkContext.Current.Head;
			// The entity name is the type name without "_Entity", and the key is the first key
			// column of the reference. Weight is passed together with DUE for the server command.
			string entityName = typeof(T).Name.Replace("_Entity", string.Empty);
			string keyName = Classif.Ref.Keys[0];
			head.Execute("ClassifTree$WeightModified", entityName, keyName, Classif.DUE, Classif.WEIGHT);
		}
		#endregion
	}
}

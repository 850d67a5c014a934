/*
 * Central registry that sorts reflected types into rule, right and metadata collections and keeps
 * named form tasks. Types arrive through AddType, called directly or from the
 * SupervisorCore.TypeReadByReflection event subscribed in the constructor, or in bulk through
 * Load. Lookups go by target type: GetDataRules, GetRights and GetRule build a fresh rule through
 * the matching AXProxyRulesCollection, while GetMetaData returns the one shared AXMetadata
 * instance registered for that type.
 */
using System.Collections.Generic;
using DevExpress.Xpo.Metadata;
using System;
using System.Collections;
using System.Reflection;
using System.Collections.Concurrent;
using Torravio;

namespace Torravio.Framework;

public class AXProxy
{
    /// <summary>
    /// Keys for _rules; only DataRules and DataRights are registered, so the other values make
    /// GetRule throw KeyNotFoundException.
    /// </summary>
    public enum IAXRuleEnum
    {
        DataRules,
        DataInfos,
        DataRights,
        CategorizedInfo,
        TreeInfo,
        CalendarInfo,
        GraphInfo,
        PivotInfo
    }

    private Dictionary<string, AXFormTask> _tasks;
    private readonly AXProxyCollection<AXMetadata> _dataInfos;
    private readonly AXProxyRulesCollection<AXDataRight> _dataRights;
    private readonly AXProxyRulesCollection<AXDataRule> _dataRules;
    private readonly Dictionary<IAXRuleEnum, IAXProxyRulesCollection> _rules;

    public IEnumerable<AXMetadata> GetAllMetaData()
    {
        return _dataInfos.GetAllObject();        
    }

    public Dictionary<string, AXFormTask> Tasks
    {
        get
        {
            if (_tasks != null) 
                return _tasks;
            _tasks= new Dictionary<string, AXFormTask>();
            return _tasks;
        }

    }

    public AXFormTask GetTask(string name)
    {
        Tasks.TryGetValue(name, out AXFormTask task);
        return task;
    }

    /// <summary>
    /// Přidá task do Tasks pod novým názvem odvozeným z názvu tasku.
    /// </summary>
    /// <param name="task">Task</param>
    /// <param name="overwrite">Přepsat existující task stejného názvu; tasky tvořené kódem se nepřepisují.</param>
    public void AddTask(AXFormTask task, bool overwrite = true)
    {
        var newName = SupervisorCore.GetNewName(task.Name);
        if (!Tasks.ContainsKey(newName))
        {
            Tasks.Add(newName, task);
        }
        else if (overwrite)
        {
            //nechci prepisovat tasky tvorene kodem
            var oldTask = Tasks[newName];
            // Replaces the entry only when the stored task is null or IsUserAssembly is false for
            // its type's assembly; otherwise, and whenever overwrite is false, Tasks stays as it
            // was.
            if (oldTask == null || !AXExtensionsCore.IsUserAssembly(oldTask.GetType().Assembly))
            {
                Tasks[newName] = task;
                task.Name = newName;
            }
        }
    }

    /// <summary>
    /// Exact type match over Tasks.Values, so subclasses of type are not returned; null when none
    /// matches.
    /// </summary>
    public AXFormTask GetTask(Type type)
    {
        foreach (AXFormTask task in Tasks.Values)
        {
            if (task.GetType() == type)
            {
                return task;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns default (null) when the collection has no rule for forType or its persistent base
    /// classes, as AXProxyRulesCollection.GetRule shows.
    /// </summary>
    public IAXRule GetRule(IAXRuleEnum ruleEnum, Type forType, AXSpace space)
    {
        return _rules[ruleEnum].GetRule<IAXRule>(forType, space);
    }
    

    public AXDataRule GetDataRules(Type forType, AXSpace space)
    {
        return _rules[IAXRuleEnum.DataRules].GetRule<AXDataRule>(forType, space);
    }
	
	public AXMetadata GetMetaData(Type forType)
	{
		return _dataInfos.GetObject(forType);
	}
	
    /// <summary>
    /// Stores under the same GetKeyName key that GetMetaData reads; Dictionary.Add throws
    /// ArgumentException if the type already has metadata.
    /// </summary>
    public void AddMetaData(Type forType, AXMetadata metadata)
    {
        var key = forType.Name;
        _dataInfos.dictOfInstances.Add(AXExtensionsCore.GetKeyName(forType), metadata);
    }

    public AXDataRight GetRights(Type forType, AXSpace space)
    {
        return _rules[IAXRuleEnum.DataRights].GetRule<AXDataRight>(forType, space);
    }
    
    /// <summary>
    /// Each collection accepts only types carrying AXProxyAttribute and derived from its base type;
    /// only metadata keeps one shared instance per key.
    /// </summary>
    public AXProxy()
    {
        _rules = new Dictionary<IAXRuleEnum, IAXProxyRulesCollection>();
        _dataRules = new AXProxyRulesCollection<AXDataRule>(this,
            (type) => typeof(AXDataRule).IsAssignableFrom(type) && type.GetCustomAttribute<AXProxyAttribute>() != null);
        _dataInfos = new AXProxyCollection<AXMetadata>(this,
                                                  (type) => typeof(AXMetadata).IsAssignableFrom(type) &&  type.GetCustomAttribute<AXProxyAttribute>()!=null, true);
        _dataRights = new AXProxyRulesCollection<AXDataRight>(this,
            (type) => typeof(AXDataRight).IsAssignableFrom(type) && type.GetCustomAttribute<AXProxyAttribute>() != null);

        // _dataInfos stays out of _rules, so Load and GetRule never reach it.
        _rules.Add(IAXRuleEnum.DataRules, _dataRules);
        _rules.Add(IAXRuleEnum.DataRights, _dataRights);
        SupervisorCore.TypeReadByReflection += SuperVisor_TypeReadByReflection;
    }

    private void SuperVisor_TypeReadByReflection(Type type)
    {
        AddType(type);
    }

    public void AddType(Type type)
    {
        _dataRules.Add(type);
        _dataInfos.Add(type);
        _dataRights.Add(type);
        // A task class of the program registers under its Name (its type name unless it sets one).
        if (typeof(AXFormTask).IsAssignableFrom(type) && !type.IsAbstract && !type.ContainsGenericParameters && type.GetConstructor(Type.EmptyTypes) != null)
            AddTask((AXFormTask)Activator.CreateInstance(type));
    }

    /// <summary>
    /// Unlike AddType, only the collections in _rules see these types, so metadata and tasks are
    /// not registered here; Assembly.GetTypes throws ReflectionTypeLoadException when a type cannot
    /// be loaded.
    /// </summary>
    public void Load(IList<Assembly> assemblies)
    {
        foreach (Assembly assembly in assemblies)
        foreach (Type type in assembly.GetTypes())
        {
            foreach (var item in _rules.Values)
            {
                ((IAXProxyCollection)item).Add(type);
            }
        }
    }
}

/*
 * Keeps hierarchy members in a list that can look them up by alias, and rejects a member whose
 * alias is already present, but only when an owner is set.
 */
using System.Collections.Generic;

namespace AnalyzerMobile.Web.UI
{
public class HierarchyMemberList : List<HierarchyMember>
{
    private InternalHierarchyList _owner;

     
    public HierarchyMemberList(InternalHierarchyList owner) : base()
    {
      _owner = owner;
    }

     
    public HierarchyMemberList(InternalHierarchyList owner, IEnumerable<HierarchyMember> collection) : base(collection)
    {
      _owner = owner;
    }

     
    /// <summary>
    /// Scans the list in order and returns the first member whose alias equals the key, or null if
    /// none matches.
    /// </summary>
    public HierarchyMember this[string key]
    {
      get 
      { 
        foreach(HierarchyMember hm in this)
        {
          if (hm.HierarchyAlias == key)
            return hm;
        }
        return null; 
      }
    }

    
    public new void Add(HierarchyMember item)
    {
      // With a null owner, duplicate aliases are accepted.
      if (_owner != null && this[item.HierarchyAlias] != null)
        return;
      base.Add(item);
    }

    
    public new void AddRange(IEnumerable<HierarchyMember> collection)
    {
      // If any incoming alias already exists, the whole collection is skipped, not just the
      // duplicates.
      foreach( HierarchyMember hm in collection )
      {
        if (_owner != null && this[hm.HierarchyAlias] != null)
          return;
      }
      base.AddRange(collection);
    }
}
}

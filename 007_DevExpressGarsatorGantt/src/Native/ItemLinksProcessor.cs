/*
 * Keeps links, such as resource assignments, in step with the items they point to. A link is
 * either attached to a loaded item or kept detached under that item's key until the item appears.
 * All reads and writes of link and item state go through the delegates given to the constructor.
 * UpdateLinkData moves a link between the detached dictionary and an item's link list,
 * SetupItemData adopts pending detached links when an item with a matching key is set up, and
 * ClearLinks does the reverse by parking an item's links under its key.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DevExpress.Mvvm.Native;
using DevExpress.Utils;

namespace DevExpress.Garsator.Gantt.Native
{
	class ItemLinksProcessor<TLinkData, TItemData> where TLinkData: IItemData
	{
		/// <summary>
		/// Keyed by item key; each collection holds the links waiting for that item to appear.
		/// </summary>
		readonly Dictionary<object, ObservableCollection<TLinkData>> _DetachedLinks = new Dictionary<object, ObservableCollection<TLinkData>>();
		public Dictionary<object, ObservableCollection<TLinkData>> DetachedLinks
		{
			get { return _DetachedLinks; }
		}
		readonly Func<TItemData, object> Key;
		readonly Func<TLinkData, Either<object, TItemData>> GetAttachedData;
		readonly Action<TLinkData, Either<object, TItemData>> SetAttachedData;
		readonly Func<TItemData, bool> IsAttached;
		readonly Func<TItemData, IList<TLinkData>> GetLinks;
		readonly Action<TItemData, ObservableCollection<TLinkData>> SetLinks;
		readonly Action<TLinkData> UpdateLinkIsLoaded;
		readonly Action<TLinkData> UpdateLinkIsValid;
		readonly Action<TLinkData> UnbindLink;
		public ItemLinksProcessor(
			Func<TItemData, object> key,
			Func<TLinkData, Either<object, TItemData>> getAttachedData,
			Action<TLinkData, Either<object, TItemData>> setAttachedData,
			Func<TItemData, bool> isAttached,
			Func<TItemData, IList<TLinkData>> getLinks,
			Action<TItemData, ObservableCollection<TLinkData>> setLinks,
			Action<TLinkData> updateLinkIsLoaded,
			Action<TLinkData> updateLinkIsValid,
			Action<TLinkData> unbindLink)
		{
			Key = key;
			GetAttachedData = getAttachedData;
			SetAttachedData = setAttachedData;
			IsAttached = isAttached;
			GetLinks = getLinks;
			SetLinks = setLinks;
			UpdateLinkIsLoaded = updateLinkIsLoaded;
			UpdateLinkIsValid = updateLinkIsValid;
			UnbindLink = unbindLink;
		}
		void UpdateLinkData(TLinkData link, Either<object, TItemData> item)
		{
			// The check is on the Either itself, not its content, so Left(null) passes.
			Guard.ArgumentNotNull(item, nameof(item));
			SetAttachedData(link, item);
			UpdateLinkIsLoaded(link);
		}
		public void SetupItemData(TItemData item)
		{
			object key = Key(item);
			ObservableCollection<TLinkData> detached;
			IList<TLinkData> links = GetLinks(item);
			// With nothing pending for this key, the item keeps its current links.
			if (!DetachedLinks.TryGetValue(key, out detached))
				return;
			// The entry is removed first, and the same collection instance then becomes the item's
			// link list, so the links are not copied.
			DetachedLinks.Remove(key);
			SetLinks(item, detached);
			foreach (TLinkData link in detached)
			{
				UpdateLinkData(link, Either.AsRight(item));
				UpdateLinkIsValid(link);
			}
		}
		public void UpdateLinkData(Either<object, TItemData> data, TLinkData linkData, bool skipAdd, bool skipRemove)
		{
			Either<object, TItemData> current = GetAttachedData(linkData);
			// The same target means no collection edits and no load-state update.
			if (Object.Equals(data, current))
				return;
			// A Left with a null key is skipped by Do, so a link without a key sits in no
			// collection; skipRemove and skipAdd leave the old or new collection untouched.
			if (!skipRemove)
				current.Match<object>(
					d => d.Do(x => CollectionUtils.Remove(DetachedLinks, x, linkData)),
					n => GetLinks(n).Remove(linkData));
			if (!skipAdd)
				data
					.Match(
						d => d.Do(x => CollectionUtils.Add(DetachedLinks, x, linkData)),
						n => GetLinks(n).Add(linkData));
			// Attached data and load state are updated whenever the target changed, even when both
			// collection edits were skipped.
			UpdateLinkData(linkData, data);
		}
		public void ClearLinks(TItemData item, Action<TLinkData> clearVisual, Func<TItemData, object> getKey)
		{
			IList<TLinkData> links = GetLinks(item);
			// Only an ObservableCollection can be parked in the dictionary; any other list just
			// has each link unbound and kept where it is.
			ObservableCollection<TLinkData> detached = links as ObservableCollection<TLinkData>;
			if (detached == null)
			{
				foreach (TLinkData link in links)
					UnbindLink(link);
				return;
			}
			// The item gets a fresh empty list, and the old collection moves to the dictionary as
			// a whole.
			SetLinks(item, new ObservableCollection<TLinkData>());
			// Empty collections are not stored. Dictionary.Add throws if the key already has an
			// entry.
			if (detached.Any())
				DetachedLinks.Add(getKey(item), detached);
			foreach (TLinkData link in detached)
			{
				clearVisual(link);
				// The two-argument overload only sets the link's target to the item's key and
				// refreshes load state; it does not touch any collection.
				UpdateLinkData(link, Either<object, TItemData>.Left(getKey(item)));
				UpdateLinkIsValid(link);
			}
		}
		/// <summary>
		/// Parks the links under the item's own key.
		/// </summary>
		public void ClearLinks(TItemData item, Action<TLinkData> clearVisual)
		{
			ClearLinks(item, clearVisual, Key);
		}
	}
}

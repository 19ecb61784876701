using System;
using System.Collections.Generic;

/// <summary>
/// Helpers for the UIManager content queues: a Queue keeps its order, so these rebuild it.
/// </summary>
public static class QueueExtension
{
	/// <summary>
	/// Puts item at position index (0 = head); an index past the end appends it.
	/// </summary>
	public static void InsertAt<T>(this Queue<T> queue, int index, T item)
	{
		List<T> items = new List<T>(queue);
		items.Insert(Math.Max(0, Math.Min(index, items.Count)), item);
		Refill(queue, items);
	}

	/// <summary>
	/// Moves every entry of source to the back of queue, in order, and empties source.
	/// </summary>
	public static void Transfer(this Queue<UIManager.QueuedContent> queue, Queue<UIManager.QueuedContent> source)
	{
		while(source.Count > 0) {
			queue.Enqueue(source.Dequeue());
		}
	}

	/// <summary>
	/// Moves the entries of source whose content belongs to buffer id into queue, keeping their
	/// order, at its front or at its back. The other entries stay in source.
	/// </summary>
	public static void Transfer(this Queue<UIManager.QueuedContent> queue, Queue<UIManager.QueuedContent> source, UIContent.QueueBufferId id, bool toFront)
	{
		List<UIManager.QueuedContent> moved = new List<UIManager.QueuedContent>();
		List<UIManager.QueuedContent> kept = new List<UIManager.QueuedContent>();
		foreach(UIManager.QueuedContent entry in source) {
			if(HasBufferId(entry, id)) {
				moved.Add(entry);
			} else {
				kept.Add(entry);
			}
		}
		Refill(source, kept);

		if(toFront) {
			moved.AddRange(queue);
			Refill(queue, moved);
		} else {
			foreach(UIManager.QueuedContent entry in moved) {
				queue.Enqueue(entry);
			}
		}
	}

	/// <summary>
	/// Removes the entries whose content belongs to buffer id and hands each to onRemoved.
	/// </summary>
	public static void RemoveAllWithID(this Queue<UIManager.QueuedContent> queue, UIContent.QueueBufferId id, Action<UIManager.QueuedContent> onRemoved)
	{
		List<UIManager.QueuedContent> kept = new List<UIManager.QueuedContent>();
		List<UIManager.QueuedContent> removed = new List<UIManager.QueuedContent>();
		foreach(UIManager.QueuedContent entry in queue) {
			if(HasBufferId(entry, id)) {
				removed.Add(entry);
			} else {
				kept.Add(entry);
			}
		}
		Refill(queue, kept);
		foreach(UIManager.QueuedContent entry in removed) {
			onRemoved.InvokeSafe(entry);
		}
	}

	/// <summary>
	/// Puts item in place of the first entry with the same content replace id and removes the
	/// other entries with that id, handing each replaced entry to onReplaced. With no such entry,
	/// item is appended.
	/// </summary>
	public static void Replace(this Queue<UIManager.QueuedContent> queue, UIManager.QueuedContent item, Action<UIManager.QueuedContent> onReplaced)
	{
		List<UIManager.QueuedContent> items = new List<UIManager.QueuedContent>();
		List<UIManager.QueuedContent> replaced = new List<UIManager.QueuedContent>();
		bool placed = false;
		foreach(UIManager.QueuedContent entry in queue) {
			if(item.content != null && entry.content != null && entry.content.replaceID == item.content.replaceID) {
				replaced.Add(entry);
				if(!placed) {
					items.Add(item);
					placed = true;
				}
			} else {
				items.Add(entry);
			}
		}
		if(!placed) {
			items.Add(item);
		}
		Refill(queue, items);
		foreach(UIManager.QueuedContent entry in replaced) {
			onReplaced.InvokeSafe(entry);
		}
	}

	private static bool HasBufferId(UIManager.QueuedContent entry, UIContent.QueueBufferId id)
	{
		return entry.content != null && entry.content.queueBufferId == id;
	}

	private static void Refill<T>(Queue<T> queue, List<T> items)
	{
		queue.Clear();
		foreach(T item in items) {
			queue.Enqueue(item);
		}
	}
}

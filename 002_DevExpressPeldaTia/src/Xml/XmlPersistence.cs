/*
 * Saves scheduler storages to XML streams and loads them back. StorageXmlConverter parses a stream
 * into an XmlDocument, or opens an indented UTF-8 writer without a byte order mark, and hands
 * either to an IStorageXmlPersistenceHelper. The appointment helper writes one element per
 * appointment through AppointmentXmlPersistenceHelper. Reading goes from a node collection over
 * the root element, through a provider that builds appointments, into a loader that sorts them by
 * type, links exceptions to patterns by recurrence id and refills the target collection in one
 * batched update. Dependencies take the same route with a plainer loader, and subclasses supply
 * the appointment providers and loaders.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using DevExpress.Xml;
using DevExpress.PeldaTia.Internal.Implementations;
namespace DevExpress.PeldaTia.Xml {
	#region Converter
	/// <summary>Reads or writes one storage's items as an XML document.</summary>
	public interface IStorageXmlPersistenceHelper {
		void ReadXml(XmlDocument document);
		void WriteXml(XmlWriter writer);
	}
	public class StorageXmlConverter<T> {
		readonly IStorageXmlPersistenceHelper helper;
		/// <summary>
		/// The helper may be null; ReadXml and WriteXml then throw NotSupportedException before
		/// touching the stream.
		/// </summary>
		public StorageXmlConverter(object storage, IStorageXmlPersistenceHelper helper) {
			Storage = storage;
			this.helper = helper;
		}
		public object Storage { get; private set; }
		public void ReadXml(Stream stream) {
			if (helper == null)
				throw new NotSupportedException("This storage has no XML form.");
			XmlDocument document = new XmlDocument();
			// The whole stream is parsed into memory before the helper sees any node, so malformed
			// XML throws here.
			document.Load(stream);
			helper.ReadXml(document);
		}
		public void WriteXml(Stream stream) {
			if (helper == null)
				throw new NotSupportedException("This storage has no XML form.");
			XmlWriterSettings settings = new XmlWriterSettings { Indent = true, Encoding = new UTF8Encoding(false) };
			// Disposing the writer flushes it; with CloseOutput left at its default of false, the
			// caller's stream stays open.
			using (XmlWriter writer = XmlWriter.Create(stream, settings))
				helper.WriteXml(writer);
		}
	}
	#endregion
	#region Appointments
	/// <summary>One appointment as an XML element: its type, times, texts, keys, resources and recurrence.</summary>
	public static class AppointmentXmlPersistenceHelper {
		/// <summary>
		/// Round-trip format; ObjectFromXml parses with DateTimeStyles.RoundtripKind, so the Kind
		/// and full tick precision survive the trip.
		/// </summary>
		const string DateFormat = "o";
		public static void ObjectToXml(XmlWriter writer, Appointment apt) {
			writer.WriteStartElement("Appointment");
			writer.WriteAttributeString("Type", apt.Type.ToString());
			// A null Id is left out, so on read the factory's own id stays in place; a written id
			// is read back as the attribute's string, without ParseKey.
			if (apt.Id != null)
				writer.WriteAttributeString("Id", Convert.ToString(apt.Id, CultureInfo.InvariantCulture));
			writer.WriteAttributeString("Start", apt.Start.ToString(DateFormat, CultureInfo.InvariantCulture));
			writer.WriteAttributeString("End", apt.End.ToString(DateFormat, CultureInfo.InvariantCulture));
			// bool.ToString gives True or False, which Boolean.Parse reads back; a missing
			// attribute reads as False.
			writer.WriteAttributeString("AllDay", apt.AllDay.ToString());
			// WriteText skips null and empty texts, so an empty Subject comes back as null.
			WriteText(writer, "Subject", apt.Subject);
			WriteText(writer, "Location", apt.Location);
			WriteText(writer, "Description", apt.Description);
			WriteText(writer, "TimeZoneId", apt.TimeZoneId);
			// Convert.ToString turns a null key into an empty string, which ParseKey reads back as
			// null; a key of 3 is written as 3 and returns as int 3.
			writer.WriteAttributeString("Label", Convert.ToString(apt.LabelKey, CultureInfo.InvariantCulture));
			writer.WriteAttributeString("Status", Convert.ToString(apt.StatusKey, CultureInfo.InvariantCulture));
			writer.WriteAttributeString("PercentComplete", apt.PercentComplete.ToString(CultureInfo.InvariantCulture));
			if (apt.IsException)
				writer.WriteAttributeString("RecurrenceIndex", apt.RecurrenceIndex.ToString(CultureInfo.InvariantCulture));
			if (apt.RecurrenceInfo != null)
				writer.WriteAttributeString("RecurrenceInfo", RecurrenceInfoXmlPersistenceHelper.ToXml(apt.RecurrenceInfo));
			// Occurrences get no Reminder elements. The c format writes a 15-minute lead as
			// 00:15:00, which TimeSpan.Parse reads back.
			if (!apt.IsOccurrence)
				foreach (Reminder reminder in apt.Reminders) {
					writer.WriteStartElement("Reminder");
					writer.WriteAttributeString("TimeBeforeStart", reminder.TimeBeforeStart.ToString("c", CultureInfo.InvariantCulture));
					writer.WriteEndElement();
				}
			// The empty resource id is skipped by reference; on read it is added back when there
			// is no ResourceId child, so an appointment with no resources round-trips as one that
			// holds only that id.
			foreach (object id in apt.ResourceIds)
				if (!ReferenceEquals(id, EmptyResourceId.Id)) {
					writer.WriteStartElement("ResourceId");
					writer.WriteString(Convert.ToString(id, CultureInfo.InvariantCulture));
					writer.WriteEndElement();
				}
			writer.WriteEndElement();
		}
		static void WriteText(XmlWriter writer, string name, string value) {
			if (!String.IsNullOrEmpty(value))
				writer.WriteAttributeString(name, value);
		}
		/// <summary>Builds an appointment of the node's type through the storage's factory. Exceptions still have to be joined to their pattern.</summary>
		public static Appointment ObjectFromXml(IAppointmentStorageBase storage, XmlNode node) {
			// A missing Type means Normal; an unknown name makes Enum.Parse throw.
			AppointmentType type = (AppointmentType)Enum.Parse(typeof(AppointmentType), Attr(node, "Type") ?? "Normal");
			Appointment apt = ((IInternalAppointmentStorage)storage).AppointmentFactory.CreateAppointment(type);
			// Every property change below is batched between BeginUpdate and EndUpdate; the
			// finally ends the update even when a parse throws, and the exception still reaches
			// the caller.
			apt.BeginUpdate();
			try {
				string id = Attr(node, "Id");
				if (id != null)
					((IIdProvider)apt).SetId(id);
				apt.AllDay = Boolean.Parse(Attr(node, "AllDay") ?? "False");
				// Start and End are required: DateTime.Parse throws ArgumentNullException when the
				// attribute is missing.
				apt.Start = DateTime.Parse(Attr(node, "Start"), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
				apt.End = DateTime.Parse(Attr(node, "End"), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
				apt.Subject = Attr(node, "Subject");
				apt.Location = Attr(node, "Location");
				apt.Description = Attr(node, "Description");
				apt.TimeZoneId = Attr(node, "TimeZoneId");
				apt.LabelKey = ParseKey(Attr(node, "Label"));
				apt.StatusKey = ParseKey(Attr(node, "Status"));
				apt.PercentComplete = Int32.Parse(Attr(node, "PercentComplete") ?? "0", CultureInfo.InvariantCulture);
				string recurrence = Attr(node, "RecurrenceInfo");
				// When the factory's appointment already has a RecurrenceInfo, the string fills
				// it; otherwise only the recurrence id is read into RecurrenceInfoId, which
				// SortOutAppointment uses to group exceptions under their pattern.
				if (recurrence != null && apt.RecurrenceInfo != null)
					RecurrenceInfoXmlPersistenceHelper.FromXml(apt.RecurrenceInfo, recurrence);
				else if (recurrence != null)
					((IInternalAppointment)apt).RecurrenceInfoId = RecurrenceInfoXmlPersistenceHelper.ReadId(recurrence);
				string index = Attr(node, "RecurrenceIndex");
				if (index != null)
					((IInternalAppointment)apt).SetRecurrenceIndex(Int32.Parse(index, CultureInfo.InvariantCulture));
				// Drops whatever resources the factory set, so only the file's ResourceId children
				// remain.
				apt.ResourceIds.Clear();
				foreach (XmlNode child in node.ChildNodes)
					if (child.Name == "ResourceId")
						apt.ResourceIds.Add(ParseKey(child.InnerText));
				if (apt.ResourceIds.Count == 0)
					apt.ResourceIds.Add(EmptyResourceId.Id);
				foreach (XmlNode child in node.ChildNodes)
					if (child.Name == "Reminder") {
						Reminder reminder = apt.CreateNewReminder();
						// A Reminder element without TimeBeforeStart makes this line throw
						// NullReferenceException.
						reminder.TimeBeforeStart = TimeSpan.Parse(child.Attributes["TimeBeforeStart"].Value, CultureInfo.InvariantCulture);
						apt.Reminders.Add(reminder);
					}
			}
			finally {
				apt.EndUpdate();
			}
			return apt;
		}
		static string Attr(XmlNode node, string name) {
			XmlAttribute attribute = node.Attributes[name];
			return attribute == null ? null : attribute.Value;
		}
		/// <summary>Keys that read as whole numbers come back as int.</summary>
		internal static object ParseKey(string value) {
			// Examples: 7 and 07 give int 7, 12.5 and abc stay strings, and null or empty gives
			// null.
			if (String.IsNullOrEmpty(value))
				return null;
			int number;
			if (Int32.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
				return number;
			return value;
		}
	}
	/// <summary>
	/// LoadAndSortOutAppointments skips null results, so an implementation can drop an item by
	/// returning null.
	/// </summary>
	public interface IAppointmentLoaderProvider {
		int Count { get; }
		Appointment LoadAppointment(IAppointmentStorageBase storage, int objectIndex);
	}
	public abstract class AppointmentLoaderXmlProvider : IAppointmentLoaderProvider {
		protected AppointmentLoaderXmlProvider(DXXmlNodeCollection items) {
			Items = items;
		}
		public DXXmlNodeCollection Items { get; private set; }
		public int Count { get { return Items.Count; } }
		public abstract Appointment LoadAppointment(IAppointmentStorageBase storage, int objectIndex);
	}
	/// <summary>
	/// Loads appointments from a provider, keeping normal appointments and patterns and joining each
	/// exception to its pattern (by recurrence id) once all are read.
	/// </summary>
	public abstract class AppointmentCollectionLoaderRecurrence {
		protected AppointmentCollectionLoaderRecurrence(IAppointmentLoaderProvider provider, IAppointmentStorageBase storage) {
			Provider = provider;
			Storage = storage;
		}
		protected IAppointmentLoaderProvider Provider { get; private set; }
		protected IAppointmentStorageBase Storage { get; private set; }
		public abstract void LoadAppointments();
		/// <summary>
		/// Reads every index in order. Then, in one batched update, it clears target, adds the
		/// non-exceptions from result in read order, sets the Pattern of each cached exception
		/// whose recurrence id had a pattern, and finally adds those result entries that are
		/// exceptions with a pattern.
		/// </summary>
		protected void LoadAndSortOutAppointments(AppointmentCollection target, Dictionary<object, RecurrentAppointmentInfo> recurrentAptCache) {
			AppointmentBaseCollection result = new AppointmentBaseCollection();
			for (int i = 0; i < Provider.Count; i++) {
				Appointment apt = Provider.LoadAppointment(Storage, i);
				if (apt != null)
					SortOutAppointment(apt, result, recurrentAptCache, result.Count, false);
			}
			target.BeginUpdate();
			try {
				// The target is cleared only after all items are read, so a provider that throws
				// while loading leaves the old contents as they were.
				target.Clear();
				foreach (Appointment apt in result)
					if (!apt.IsException)
						target.Add(apt);
				foreach (RecurrentAppointmentInfo info in recurrentAptCache.Values)
					if (info.Pattern != null)
						foreach (Appointment exception in info.Exceptions)
							((AppointmentItem)exception).Pattern = (AppointmentItem)info.Pattern;
				foreach (Appointment apt in result)
					if (apt.IsException && apt.RecurrencePattern != null)
						target.Add(apt);
			}
			finally {
				target.EndUpdate();
			}
		}
		protected virtual void SortOutAppointment(Appointment apt, AppointmentBaseCollection resultAppointments, Dictionary<object, RecurrentAppointmentInfo> recurrentAptCache, int sourceIndex, bool replace) {
			// Normal appointments and patterns go to the result list, and patterns are also
			// registered in the cache under their RecurrenceInfo id. Changed and deleted
			// occurrences go only to the cache; one with no recurrence id is dropped, as is any
			// other type.
			switch (apt.Type) {
				case AppointmentType.Normal:
					PutAppointmentToCollection(apt, resultAppointments, sourceIndex, replace);
					break;
				case AppointmentType.Pattern:
					RecurrentAppointmentInfo info = GetInfo(recurrentAptCache, apt.RecurrenceInfo.Id);
					info.Pattern = apt;
					PutAppointmentToCollection(apt, resultAppointments, sourceIndex, replace);
					break;
				case AppointmentType.ChangedOccurrence:
				case AppointmentType.DeletedOccurrence:
					object id = ((IInternalAppointment)apt).RecurrenceInfoId;
					if (id != null)
						GetInfo(recurrentAptCache, id).AddException(apt);
					break;
			}
		}
		/// <summary>
		/// Creates the entry on first use, so an exception read before its pattern shares the entry
		/// that the pattern fills in later.
		/// </summary>
		static RecurrentAppointmentInfo GetInfo(Dictionary<object, RecurrentAppointmentInfo> cache, object id) {
			RecurrentAppointmentInfo info;
			if (!cache.TryGetValue(id, out info))
				cache[id] = info = new RecurrentAppointmentInfo();
			return info;
		}
		protected void PutAppointmentToCollection(Appointment apt, AppointmentBaseCollection resultAppointments, int sourceIndex, bool replace) {
			// With three items, a replace at index 1 overwrites the second; at index 3, or with
			// replace false, the item is appended.
			if (replace && sourceIndex < resultAppointments.Count)
				resultAppointments[sourceIndex] = apt;
			else
				resultAppointments.Add(apt);
		}
	}
	/// <summary>Appointments of a storage as an Appointments element; exceptions follow the normal appointments and patterns.</summary>
	public abstract class AppointmentCollectionXmlPersistenceHelper : IStorageXmlPersistenceHelper {
		protected AppointmentCollectionXmlPersistenceHelper(IAppointmentStorageBase storage) {
			Storage = storage;
		}
		protected IAppointmentStorageBase Storage { get; private set; }
		protected abstract AppointmentLoaderXmlProvider CreateProvider(DXXmlNodeCollection nodes);
		protected abstract AppointmentCollectionLoaderRecurrence CreateLoader(IAppointmentLoaderProvider provider);
		public void ReadXml(XmlDocument document) {
			CreateLoader(CreateProvider(new DXXmlNodeCollection(document.DocumentElement))).LoadAppointments();
		}
		public void WriteXml(XmlWriter writer) {
			writer.WriteStartElement("Appointments");
			// Each pattern is followed by those of its exceptions that are not themselves in
			// Storage.Items; the Contains check keeps those from being written twice.
			foreach (Appointment apt in Storage.Items) {
				AppointmentXmlPersistenceHelper.ObjectToXml(writer, apt);
				if (apt.Type == AppointmentType.Pattern)
					foreach (Appointment exception in apt.GetExceptions())
						if (!Storage.Items.Contains(exception))
							AppointmentXmlPersistenceHelper.ObjectToXml(writer, exception);
			}
			writer.WriteEndElement();
		}
	}
	#endregion
	#region Dependencies
	public interface IAppointmentDependencyLoaderProvider {
		int Count { get; }
		AppointmentDependency LoadDependency(IAppointmentDependencyStorage storage, int objectIndex);
	}
	class AppointmentDependencyLoaderXmlProvider : IAppointmentDependencyLoaderProvider {
		readonly DXXmlNodeCollection items;
		public AppointmentDependencyLoaderXmlProvider(DXXmlNodeCollection items) {
			this.items = items;
		}
		public int Count { get { return items.Count; } }
		public AppointmentDependency LoadDependency(IAppointmentDependencyStorage storage, int objectIndex) {
			XmlNode node = items[objectIndex];
			// Type, ParentId and DependentId are required: a missing one makes .Value throw
			// NullReferenceException, and an unknown Type name makes Enum.Parse throw.
			AppointmentDependencyType type = (AppointmentDependencyType)Enum.Parse(typeof(AppointmentDependencyType), node.Attributes["Type"].Value);
			return ((IInternalAppointmentDependencyStorage)storage).DependencyFactory.CreateAppointmentDependency(
				AppointmentXmlPersistenceHelper.ParseKey(node.Attributes["ParentId"].Value), AppointmentXmlPersistenceHelper.ParseKey(node.Attributes["DependentId"].Value), type);
		}
	}
	public abstract class AppointmentDependencyCollectionLoader {
		protected AppointmentDependencyCollectionLoader(IAppointmentDependencyLoaderProvider provider, IAppointmentDependencyStorage storage) {
			Provider = provider;
			Storage = storage;
		}
		protected IAppointmentDependencyLoaderProvider Provider { get; private set; }
		protected IAppointmentDependencyStorage Storage { get; private set; }
		public abstract void LoadDependencies();
		protected void LoadAppointmentDependenciesCore(AppointmentDependencyCollection target) {
			// Clears and refills the target inside one update, which finally ends even when
			// loading throws; dependencies are added in index order.
			target.BeginUpdate();
			try {
				target.Clear();
				for (int i = 0; i < Provider.Count; i++)
					target.Add(Provider.LoadDependency(Storage, i));
			}
			finally {
				target.EndUpdate();
			}
		}
	}
	public abstract class AppointmentDependencyCollectionXmlPersistenceHelper : IStorageXmlPersistenceHelper {
		protected AppointmentDependencyCollectionXmlPersistenceHelper(IAppointmentDependencyStorage storage) {
			Storage = storage;
		}
		protected IAppointmentDependencyStorage Storage { get; private set; }
		protected abstract AppointmentDependencyCollectionLoader CreateLoader(IAppointmentDependencyLoaderProvider provider);
		public void ReadXml(XmlDocument document) {
			CreateLoader(new AppointmentDependencyLoaderXmlProvider(new DXXmlNodeCollection(document.DocumentElement))).LoadDependencies();
		}
		public void WriteXml(XmlWriter writer) {
			writer.WriteStartElement("AppointmentDependencies");
			foreach (AppointmentDependency dependency in Storage.Items) {
				writer.WriteStartElement("AppointmentDependency");
				// Ids are written with Convert.ToString and read with ParseKey, so an int id 5
				// comes back as int 5, and a null id, written empty, comes back null.
				writer.WriteAttributeString("ParentId", Convert.ToString(dependency.ParentId, CultureInfo.InvariantCulture));
				writer.WriteAttributeString("DependentId", Convert.ToString(dependency.DependentId, CultureInfo.InvariantCulture));
				writer.WriteAttributeString("Type", dependency.Type.ToString());
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
	}
	#endregion
}

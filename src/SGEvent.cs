/*
 * Stores an event with its prerequisites and its unlocked and triggered flags, and serializes them
 * in this order: id, prerequisite count, then id, inverse and count for each prerequisite, then
 * the two flags. The parameterless constructor makes a locked, untriggered event for Load to fill.
 * The id constructor makes one that is already unlocked and triggered.
 */
using System;
using System.Collections.Generic;

public class SGEvent {
	public SGEvent() {
		prereqs = new List<SGPrereq>();
		unlocked = false;
		triggered = false;
	}

	public SGEvent(string ID) {
		id = ID;
		prereqs = new List<SGPrereq>();
		unlocked = true;
		triggered = true;
	}

	public List<SGPrereq> prereqs;
	
	public string id { get; set; }
	
	public bool unlocked { get; set; }
	
	public bool triggered { get; set; }

	public virtual void Save(ByteSerializer serializer) {
		serializer.Add(id);
		serializer.Add(prereqs.Count);
		foreach (var prereq in prereqs) {
			serializer.Add(prereq.id);
			serializer.Add(prereq.inverse);
			serializer.Add(prereq.count);
		}
		serializer.Add(unlocked);
		serializer.Add(triggered);
	}

	public virtual void Load(ByteSerializer serializer) {
		id = serializer.GetString();
		int prereqCount = serializer.GetInt();
		for (int j = 0; j < prereqCount; j++) {
			SGPrereq p = new SGPrereq();
			p.id = serializer.GetString();
			p.inverse = serializer.GetBoolean();
			p.count = serializer.GetInt();
			prereqs.Add(p);
		}
		unlocked = serializer.GetBoolean();
		triggered = serializer.GetBoolean();
	}
}

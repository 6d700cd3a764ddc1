/// <summary>
/// Holds one achievement's id, counter and unlocked flag and saves or loads them as string, int and
/// bool. The loading constructor needs BeginRead to have been called on the serializer first.
/// </summary>
public class SGAchievement {
	public SGAchievement(ByteSerializer serializer) {
		Load(serializer);
	}

	public SGAchievement(string newID) {
		id = newID;
		value = 0;
		unlocked = false;
	}

	public string id { get; set; }
	
	public int value { get; set; }
	
	public bool unlocked { get; set; }

	public virtual void Save(ByteSerializer serializer) {
		serializer.Add(id);
		serializer.Add(value);
		serializer.Add(unlocked);
	}

	public virtual void Load(ByteSerializer serializer) {
		id = serializer.GetString();
		value = serializer.GetInt();
		unlocked = serializer.GetBoolean();
	}
}

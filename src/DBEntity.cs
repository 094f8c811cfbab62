/// <summary>
/// Base for wrappers holding one database row. CreateData inserts the row and keeps it, SetDirty
/// marks it changed and, when immediateSync is on, writes it at once through SyncData, and
/// ClearData deletes the row.
/// </summary>
public abstract class DBEntity<T>
{
	protected bool isDirty = false;
	
	public bool IsDirty
	{
		get{ return this.isDirty; }
	}
	
	protected T data = default(T); 
	
	public bool immediateSync = true;

	public void SetDirty()
	{
		isDirty = true;
		
		if(immediateSync)
		{
			SyncData();
		}
	}
	
	public virtual void SyncData()
	{
		if(IsDirty && data != null)
		{
			GameData.DB.Update(data);
		}

		isDirty = false;
	}

	public virtual void ClearData()
	{
		GameData.DB.Delete(data);

		data = default(T);
	}

	protected void CreateData(T d)
	{
		GameData.DB.Insert(d);
		data = d;		
	}
}

/*
 * Keeps m_events, a list of AchievementEx entries, in sync with the events held by EventManager,
 * in one of two directions. With UploadData set, enabling the component converts each entry to an
 * EventDBO and saves it. Otherwise it clears its child objects and requests every stored event.
 * The request callback only stores the returned list and raises a flag, and the next Update
 * rebuilds m_events from that list.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System;
using System.Collections.Generic;
using VelvoNia.Objects;

[Serializable]
public class EventsList : MonoBehaviour  
{
	public bool UploadData;
	public List<AchievementEx> m_events;
	public List<EventDBO> m_dbo_events;
	
	private bool downloaded;
	
	public EventsList()
	{
		m_events = new List<AchievementEx>();
		m_dbo_events = new List<EventDBO>();
	}
	
	public virtual void OnEnable()
	{
		if(!UploadData)
			DownloadEventsListFromDB();
		else {
			for (int i = 0; i< m_events.Count; i++) {
				EventDBO dbo = AchievementEx.CreateEventDBOFromAchievement(m_events[i]);
				EventManager.SaveEvent(dbo);
			}
		}
	}

	public virtual void Update()
	{
		// The rebuild runs once per download, because the flag is reset before the conversion
		// starts.
		if(downloaded){
			this.m_events.Clear();
			downloaded= false;
			CreateEventsListFromDB();
		}
	}
	public virtual void DownloadEventsListFromDB()
	{
		for (int i=transform.childCount-1; i>=0; --i)
    		GameObject.Destroy(transform.GetChild(i).gameObject);
		this.m_events.Clear();
		EventManager.GetAllEvents((List<EventDBO> events)=>{
			downloaded=true;
			this.m_dbo_events=events;
		});
	}
	
	public virtual void CreateEventsListFromDB()
	{
		if(this.m_dbo_events == null || this.m_dbo_events.Count == 0)
			return;
		for(int i = 0; i < this.m_dbo_events.Count; ++i)
		{
			AchievementEx ach = AchievementEx.CreateEventFromDBO(this.m_dbo_events[i]);
			// Records whose conversion gives back a null or destroyed object are skipped, so
			// m_events can be shorter than m_dbo_events.
			if(ach)
				this.m_events.Add(ach);
		}
	}
	
	public virtual void Main()
	{
	}
}

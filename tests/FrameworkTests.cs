using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class FrameworkTests
{
    /// <summary>
    /// Rule: events wait for Game's update, then go in queue order to their type's listeners and to every-event
    /// listeners; an event queued during delivery comes in the same pass.
    /// </summary>
    [Fact]
    public void EventsGoInQueueOrderDuringGamesUpdate()
    {
        Play.Start("HowToPlay");
        Play.Frame();
        EventManager events = Play.Game.EventManager;
        List<string> log = new List<string>();
        events.RegisterListener(CEventType.LogMessage, e =>
        {
            log.Add("message " + e.EventData);
            if ((string)e.EventData == "1")
            {
                events.QueueEvent(CEventType.LogWarning, "3");
            }
        });
        events.RegisterListener(CEventType.LogWarning, e => log.Add("warning " + e.EventData));
        events.RegisterListener(e => log.Add("any " + e.EventType));
        events.QueueEvent(CEventType.LogMessage, "1");
        events.QueueEvent(CEventType.LogMessage, "2");
        Assert.Empty(log);
        Play.Frame();
        Assert.Equal(new[] { "message 1", "any LogMessage", "message 2", "any LogMessage", "warning 3", "any LogWarning" }, log);
    }

    /// <summary>
    /// Rule: a listener removed by an earlier handler of the same event is skipped, and a handler may remove itself.
    /// </summary>
    [Fact]
    public void ListenersRemovedDuringDeliveryAreSkipped()
    {
        Play.Start("HowToPlay");
        Play.Frame();
        EventManager events = Play.Game.EventManager;
        List<string> log = new List<string>();
        EventManager.EventDelegate second = e => log.Add("second");
        EventManager.EventDelegate first = null;
        first = e =>
        {
            log.Add("first");
            events.RemoveListener(CEventType.LogMessage, first);
            events.RemoveListener(CEventType.LogMessage, second);
        };
        events.RegisterListener(CEventType.LogMessage, first);
        events.RegisterListener(CEventType.LogMessage, second);
        events.RegisterListener(CEventType.LogMessage, e => log.Add("third"));
        events.QueueEvent(CEventType.LogMessage);
        events.QueueEvent(CEventType.LogMessage);
        Play.Frame();
        Assert.Equal(new[] { "first", "third", "third" }, log);
    }

    /// <summary>
    /// Rules: a FireDelayed event comes after that much game time; PauseMenue's PauseGame freezes game time (and the
    /// king's score) while the systems still update, so PauseMenue resumes; PauseSystem stops one system's updates.
    /// </summary>
    [Fact]
    public void DelayedEventsWaitForGameTimeThatPausingFreezes()
    {
        Play.Match(0, 100, "magenta");
        ComPlayerStats king = Play.Players[0].GetComponent<ComPlayerStats>();
        int delivered = 0;
        Play.Game.EventManager.RegisterListener(CEventType.LogMessage, e => delivered++);
        Play.Game.EventManager.FireDelayed(1, CEventType.LogMessage);
        Play.Wait(0.5f);
        Play.Tap("PauseMenue");
        float score = king.currKRScore;
        Play.Wait(2f);
        Assert.Equal(0, delivered);
        Assert.Equal(score, king.currKRScore);
        Play.Tap("PauseMenue");
        Play.Wait(0.35f);
        Assert.Equal(0, delivered);
        Play.Wait(0.2f);
        Assert.Equal(1, delivered);
        Play.Game.SystemManager.PauseSystem(Play.Game.SystemManager.GetSystem<SysGamePlayChase>());
        score = king.currKRScore;
        Play.Wait(1f);
        Assert.Equal(score, king.currKRScore);
    }

    /// <summary>
    /// Rule: the EntityManager gives every entity of the match its own id, keeps it when the entity is added again
    /// and gives a clone of a known entity its own.
    /// </summary>
    [Fact]
    public void EntitiesKeepTheirOwnIds()
    {
        Play.Match(0, 100, "magenta", "cyan");
        Entity[] entities = UnityEngine.Object.FindObjectsOfType(typeof(Entity)).Cast<Entity>().ToArray();
        Assert.Equal(entities.Length, entities.Select(entity => entity.Id).Distinct().Count());
        Assert.All(entities, entity => Assert.Same(entity.gameObject, Play.Game.EntityManager.GetEntity(entity.Id)));
        Entity platform = Play.Get<Entity>("CyanPlatform");
        int id = platform.Id;
        Play.Game.EntityManager.AddEntity(platform);
        Assert.Equal(id, platform.Id);
        Entity clone = ((GameObject)UnityEngine.Object.Instantiate(platform.gameObject)).GetComponent<Entity>();
        Play.Game.EntityManager.AddEntity(clone);
        Assert.NotEqual(id, clone.Id);
        Assert.Same(platform.gameObject, Play.Game.EntityManager.GetEntity(id));
        Assert.Same(clone.gameObject, Play.Game.EntityManager.GetEntity(clone.Id));
    }
}

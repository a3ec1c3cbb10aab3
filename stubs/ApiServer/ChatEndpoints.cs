// Stand-in for the airline's chat: chat/history and chat/send, the Reverb (Pusher-protocol) socket
// at /app/{key}, and /publish/{airlineId}/{event} for a tester to send an alert to an airline.
using System.Collections.Concurrent;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using IxlaZa.Core.Models;
using IxlaZa.Core.Models.Api;
using static IxlaZa.ApiServer.ApiServerApp;

namespace IxlaZa.ApiServer;

public static class ChatEndpoints
{
    public const string DefaultReverbAppKey = "YOUR_REVERB_APP_KEY";

    /// <summary>One socket; once subscribed, on one airline's presence channel.</summary>
    private sealed class Member(WebSocket socket)
    {
        private readonly SemaphoreSlim _sending = new(1, 1);
        public UserRec User { get; set; } = null!;
        public int AirlineId { get; set; }

        public async Task Send(string eventName, string? channel, string data)
        {
            var frame = new JsonObject { ["event"] = eventName, ["channel"] = channel, ["data"] = data }.ToJsonString();
            await _sending.WaitAsync();
            try
            {
                await socket.SendAsync(Encoding.UTF8.GetBytes(frame), WebSocketMessageType.Text, true, CancellationToken.None);
            }
            catch (WebSocketException)
            {
                // A socket that has gone is dropped when its receive loop ends.
            }
            finally
            {
                _sending.Release();
            }
        }
    }

    public static void Map(WebApplication app, Store store, string reverbAppKey)
    {
        app.UseWebSockets();
        // The sockets subscribed to a channel, per server.
        var members = new ConcurrentDictionary<Member, byte>();
        // Joins and leaves one at a time, so a pilot's socket leaving while another of theirs joins
        // can't send "removed" after "added".
        var presence = new SemaphoreSlim(1, 1);

        PostForAirline<ChatHistoryRequestDto>(app, store, "chat/history", r => r.AirlineId, (r, _, _) =>
            Results.Json(new ChatHistoryResponseDto
            {
                Status = 200,
                Message = "OK",
                Messages = store.ChatMessages
                    .Where(m => m.AirlineId == r.AirlineId && m.Message.Room == r.Room && (r.BeforeId == null || m.Message.Id < r.BeforeId))
                    .Select(m => m.Message)
                    .TakeLast(r.Limit ?? 50)
                    .ToList()
            }));

        PostForAirline<SendChatMessageRequestDto>(app, store, "chat/send", r => r.AirlineId, (r, user, membership) =>
        {
            var message = new ChatMessageDto
            {
                Id = store.NextId(),
                Room = r.Room,
                Message = r.Message,
                User = new ChatUserDto { Name = user.Name, PilotId = membership.PilotId },
                CreatedAt = DateTimeOffset.UtcNow
            };
            store.ChatMessages.Add((r.AirlineId, message));
            _ = Publish(members, r.AirlineId, "MessageSent", JsonSerializer.Serialize(message));
            return Results.Json(new SendChatMessageResponseDto { Status = 200, Message = "OK", ChatMessage = message });
        });

        app.MapPost("/publish/{airlineId:int}/{eventName}", async (int airlineId, string eventName, HttpRequest request) =>
        {
            using var reader = new StreamReader(request.Body);
            await Publish(members, airlineId, eventName, await reader.ReadToEndAsync());
            return Results.Ok();
        });

        app.Map("/app/{key}", async (string key, HttpContext context) =>
        {
            if (!context.WebSockets.IsWebSocketRequest)
            {
                context.Response.StatusCode = 400;
                return;
            }

            using var socket = await context.WebSockets.AcceptWebSocketAsync();
            var member = new Member(socket);
            if (key != reverbAppKey)
            {
                await member.Send("pusher:error", null, Json(new { code = 4001, message = "Application does not exist" }));
                await socket.CloseAsync(WebSocketCloseStatus.PolicyViolation, "unknown key", CancellationToken.None);
                return;
            }

            var socketId = $"{Random.Shared.Next(100000, 999999)}.{Random.Shared.Next(100000, 999999)}";
            await member.Send("pusher:connection_established", null, Json(new { socket_id = socketId, activity_timeout = 30 }));
            try
            {
                while (await Receive(socket) is { } frame)
                {
                    switch (frame["event"]?.GetValue<string>())
                    {
                        case "pusher:ping":
                            await member.Send("pusher:pong", null, "{}");
                            break;
                        // A second pusher:subscribe on the same socket is ignored, and there is no
                        // case for pusher:unsubscribe, so a socket holds one channel until it
                        // closes; a Pusher server lets one connection join several channels and
                        // leave one on unsubscribe.
                        case "pusher:subscribe" when !members.ContainsKey(member):
                            if (!Subscribe(store, member, frame["data"]))
                            {
                                await member.Send("pusher:error", null, Json(new { code = 4009, message = "Subscription not authorised" }));
                                break;
                            }
                            await Change(presence, () => Join(members, member));
                            break;
                    }
                }
            }
            finally
            {
                if (members.ContainsKey(member)) await Change(presence, () => Leave(members, member));
            }
        });
    }

    /// <summary>
    /// presence-airline.{id}, authorised by "{app key}:{API token}" of a pilot of that airline.
    /// </summary>
    private static bool Subscribe(Store store, Member member, JsonNode? data)
    {
        var channel = data?["channel"]?.GetValue<string>() ?? "";
        // The part of auth after the first colon is looked up as an API token in the Store, and
        // the member's id and info come from that user's record; a Pusher server instead checks
        // that part as an HMAC signature made with the app secret and takes the member from
        // channel_data, which this stub never reads.
        var token = data?["auth"]?.GetValue<string>()?.Split(':', 2) is [_, var t] ? t : null;
        lock (store)
        {
            if (!channel.StartsWith("presence-airline.") || !int.TryParse(channel["presence-airline.".Length..], out var airlineId) ||
                token == null || !store.Tokens.TryGetValue(token, out var userId))
                return false;
            member.User = store.Users.First(u => u.Id == userId);
            member.AirlineId = airlineId;
            return member.User.Memberships.Any(m => m.AirlineId == airlineId);
        }
    }

    private static PresenceUserInfo Info(Member member) => new()
    {
        id = member.User.Id,
        first_name = member.User.FirstName,
        pilot_id = member.User.Memberships.First(m => m.AirlineId == member.AirlineId).PilotId,
        avatar = ""
    };

    private static string Channel(int airlineId) => $"presence-airline.{airlineId}";

    private static async Task Change(SemaphoreSlim presence, Func<Task> change)
    {
        await presence.WaitAsync();
        try
        {
            await change();
        }
        finally
        {
            presence.Release();
        }
    }

    private static async Task Join(ConcurrentDictionary<Member, byte> members, Member member)
    {
        var others = members.Keys.Where(m => m.AirlineId == member.AirlineId).ToList();
        members[member] = 0;
        var present = others.Append(member).GroupBy(m => m.User.Id).Select(g => Info(g.First())).ToList();
        await member.Send("pusher_internal:subscription_succeeded", Channel(member.AirlineId), JsonSerializer.Serialize(new
        {
            presence = new
            {
                ids = present.Select(p => p.id.ToString()),
                hash = present.ToDictionary(p => p.id.ToString()),
                count = present.Count
            }
        }));
        if (others.All(m => m.User.Id != member.User.Id))
        {
            var added = JsonSerializer.Serialize(new { user_id = member.User.Id.ToString(), user_info = Info(member) });
            foreach (var other in others) await other.Send("pusher_internal:member_added", Channel(member.AirlineId), added);
        }
    }

    private static async Task Leave(ConcurrentDictionary<Member, byte> members, Member member)
    {
        members.TryRemove(member, out _);
        var others = members.Keys.Where(m => m.AirlineId == member.AirlineId).ToList();
        if (others.Any(m => m.User.Id == member.User.Id)) return;
        var removed = JsonSerializer.Serialize(new { user_id = member.User.Id.ToString() });
        foreach (var other in others) await other.Send("pusher_internal:member_removed", Channel(member.AirlineId), removed);
    }

    /// <summary>Sends an event to every socket on the airline's channel.</summary>
    private static async Task Publish(ConcurrentDictionary<Member, byte> members, int airlineId, string eventName, string data)
    {
        foreach (var member in members.Keys.Where(m => m.AirlineId == airlineId))
        {
            await member.Send(eventName, Channel(airlineId), data);
        }
    }

    private static string Json(object value) => JsonSerializer.Serialize(value);

    private static async Task<JsonNode?> Receive(WebSocket socket)
    {
        var buffer = new byte[8192];
        using var frame = new MemoryStream();
        try
        {
            while (true)
            {
                var result = await socket.ReceiveAsync(buffer, CancellationToken.None);
                if (result.MessageType == WebSocketMessageType.Close) return null;
                frame.Write(buffer, 0, result.Count);
                if (result.EndOfMessage) return JsonNode.Parse(frame.ToArray());
            }
        }
        catch (WebSocketException)
        {
            return null;
        }
    }
}

/*
 * Builds a small in-memory guild, prints what each Selfbot extension returns for it, and ends by
 * asking a yes/no question in a channel. The local image stub is started and RAM_MOE_URL is
 * pointed at it before KKK is called.
 */
using DSharpPlus;
using DSharpPlus.CommandsNext;
using DSharpPlus.Entities;
using Selfbot;
using System;
using System.Threading.Tasks;

// The Tags test shows an id of this size gives CanTag true and id 5 gives false; the stranger's id
// 42 is on the small side too.
var friend = new DiscordMember { Id = 100000000000000001 };
var stranger = new DiscordUser { Id = 42 };
var guild = new DiscordGuild { Members = { friend } };
var channel = new DiscordChannel();
RamMoe.Start("http://127.0.0.1:5124/");
Environment.SetEnvironmentVariable("RAM_MOE_URL", "http://127.0.0.1:5124");

Console.WriteLine($"is_cmd(\"!ping\", \"!ping\"): {"!ping".is_cmd("!ping")}");
Console.WriteLine($"is_cmd_with_args(\"!say hi\", \"!say\"): {"!say hi".is_cmd_with_args("!say")}");
Console.WriteLine($"CleanTag({friend.Mention}): {friend.CleanTag()}");
Console.WriteLine($"CanTag: friend {friend.CanTag()}, stranger {stranger.CanTag()}");
Console.WriteLine($"TryToFindUser: friend {(await guild.TryToFindUser(friend))?.Mention}, stranger {(await guild.TryToFindUser(stranger))?.Mention ?? "not found"}");
Console.WriteLine($"TryRemove(\"hello world\", 5): {"hello world".TryRemove(5)}");
Console.WriteLine($"KKK(hug): {await new CommandContext { Command = new Command { Name = "hug" } }.KKK(null)}");

// Runs in the background so that the friend's reply reaches the channel while the GetUserInput
// call below is still being awaited.
_ = Task.Run(async () =>
{
    await Task.Delay(1000);
    channel.PostAs(friend, "yes, ban him");
});
Console.WriteLine($"GetUserInput: {await extensions.GetUserInput(new DiscordClient(), friend, channel, "Ban the stranger?", 5)}");

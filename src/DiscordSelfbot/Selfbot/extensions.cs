/*
 * Extension helpers for a Discord bot built on DSharpPlus: matching command text, turning a user
 * mention into a bare id, checking that id against the fixed m_tags list, looking up guild
 * members, truncating strings, fetching text over HTTP, measuring managed memory and running a
 * timed prompt. The prompt polls the channel's messages and the prompt's reactions until the
 * member answers or time runs out.
 */
using DSharpPlus;
using DSharpPlus.CommandsNext;
using DSharpPlus.Entities;
using Flurl.Http;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Selfbot
{
    public static class extensions
    {
        //methods
        public static bool is_cmd_with_args(this string s, string v)
        {
            // True only when s starts with v plus a space and removing every "v " still leaves
            // text, so "ban x" with v "ban" is true but "ban " is false.
            return s.StartsWith(v + " ") && s.Replace(v + " ", "") != "";
        }

        public static bool is_cmd(this string s, string v)
        {
            return s == v;
        }

        public static string CleanTag(this DiscordUser user)
        {
            // Strips mention punctuation, turning "<@!123>" into "123".
            return user.Mention.Replace(">", "").Replace("<", "").Replace("@", "").Replace("!", "").Replace("&", "");
        }

        public static bool CanTag(this DiscordUser user)
        {
            // Needs an exact match between the cleaned id and an entry of m_tags.
            foreach (string s in m_tags)
                if (user.CleanTag() == s)
                    return true;
            return false;
        }

        public static async Task<DiscordMember> TryToFindUser(this DiscordGuild guild, DiscordUser m)
        {
            // Downloads the whole member list on every call and matches by mention text; null when
            // nobody matches.
            foreach (DiscordMember user in await guild.GetAllMembersAsync())
                if (user.Mention == m.Mention)
                    return user;
            return null;
        }

        public static string TryRemove(this string input,int index)
        {
            // Keeps the first index characters only when the string is longer, so "hello" with
            // index 3 gives "hel" while "hi" comes back as is.
            if (input.Length > index)
                return input.Remove(index);
            return input;
        }

        public static async Task<string> KKK(this CommandContext ctx,string s)
        {
            // The host comes from the RAM_MOE_URL environment variable or a fixed default, the
            // type is the invoked command's name, and the response body is returned as text.
            return await string.Format("{0}/i/r/?type={1}", Environment.GetEnvironmentVariable("RAM_MOE_URL") ?? "https://rra.ram.moe", ctx.Command.Name).GetStringAsync();
        }

        private static string GetMemory()
        {
            // Forces a full collection before measuring, then converts bytes to MiB rounded to two
            // places, so 3670016 bytes gives "3.5".
            return Math.Round((double)GC.GetTotalMemory(true) / 1048576, 2).ToString();
        }

        public static async Task<string> GetUserInput(DiscordClient client, DiscordMember mem, DiscordChannel channel, string message, int waitfor = 10)
        {
            try
            {

                if (message != null)
                    message += "\n";
                var msg = await channel.SendMessageAsync(null, false, new DiscordEmbedBuilder
                {
                    Description = $"{message}" +
                                  $" :x: to cancel. You have {waitfor} seconds to respond."
                });

                if (client != null)
                {
                    await msg.CreateReactionAsync(DiscordEmoji.FromName(client, ":white_check_mark:"));
                    await msg.CreateReactionAsync(DiscordEmoji.FromName(client, ":x:"));
                }

                if (msg == null) return null;


                // Polls every half second until the deadline, taking the member's first reply
                // after the prompt or one of the member's two reactions.
                var time = DateTime.Now.AddSeconds(waitfor);
                while (DateTime.Now <= time)
                {
                    await Task.Delay(500);

                    // Only messages posted after the prompt count, at most 100 per poll.
                    var messages = await channel.GetMessagesAsync(100, null, msg.Id);
                    if (messages.Where(s => s.Author.Id == mem.Id).FirstOrDefault() != null)
                    {
                        await msg.DeleteAsync();
                        return messages.Where(s => s.Author.Id == mem.Id).First().Content;
                    }

                    // Refetched each round so the reaction list is current; a deleted prompt comes
                    // back null and its reactions are skipped.
                    msg = await msg.Channel.GetMessageAsync(msg.Id);
                    if (msg != null)
                    {
                        foreach (var reaction in msg.Reactions)
                        {
                            var users = await msg.GetReactionsAsync(reaction.Emoji);
                            var user = users.Where(s => mem.Id == s.Id).FirstOrDefault();
                            if (user != null)
                            {
                                if (reaction.Emoji.GetDiscordName() == ":x:")
                                {
                                    await msg.DeleteAsync();
                                    return null;
                                }
                                else if (reaction.Emoji.GetDiscordName() == ":white_check_mark:")
                                {
                                    // The check reaction edits the prompt instead of deleting it
                                    // and returns a fixed string rather than a reply.
                                    await msg.ModifyAsync("User is banned.", default);
                                    return "xD";
                                }
                            }
                        }
                    }
                }

                if (msg != null) await msg.DeleteAsync();
                return null;
            }
            catch
            {
                // Any exception, including network failures, ends the prompt as if it were
                // cancelled.
                return null;
            }
        }

        private static string[] m_tags = new string[]
        {
            "100000000000000001",
            "100000000000000002",
            "100000000000000003",
            "100000000000000004",
            "100000000000000005"
        };
    }
}

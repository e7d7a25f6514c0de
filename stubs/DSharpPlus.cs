// Stands in for DSharpPlus 3.x with CommandsNext, which the package registry here doesn't serve:
// an in-memory Discord with only the members that extensions.cs calls.
using DSharpPlus.Entities;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DSharpPlus
{
    public class DiscordClient { }
}

namespace DSharpPlus.CommandsNext
{
    public class Command { public string Name; }

    public class CommandContext { public Command Command; }
}

namespace DSharpPlus.Entities
{
    public class DiscordUser
    {
        public ulong Id;
        public string Mention => $"<@{Id}>";
    }

    public class DiscordMember : DiscordUser { }

    public class DiscordGuild
    {
        public List<DiscordMember> Members = new();

        public Task<IReadOnlyCollection<DiscordMember>> GetAllMembersAsync() => Task.FromResult<IReadOnlyCollection<DiscordMember>>(Members);
    }

    public class DiscordEmbedBuilder { public string Description; }

    public class DiscordEmoji
    {
        string name;

        /// <summary>
        /// Any name is accepted and stored unchanged, and GetDiscordName returns it as given;
        /// DSharpPlus instead throws ArgumentException for a name it does not know.
        /// </summary>
        public static DiscordEmoji FromName(DiscordClient client, string name) => new DiscordEmoji { name = name };

        public string GetDiscordName() => name;
    }

    public class DiscordReaction
    {
        public DiscordEmoji Emoji;
        internal List<DiscordUser> Users = new();
    }

    public class DiscordChannel
    {
        // the account the selfbot runs as
        public DiscordUser Self = new DiscordUser();
        internal readonly List<DiscordMessage> messages = new();
        ulong lastId;

        // another user posts in the channel
        public DiscordMessage PostAs(DiscordUser author, string content)
        {
            lock (messages)
            {
                var message = new DiscordMessage { Id = ++lastId, Author = author, Content = content, Channel = this };
                messages.Add(message);
                return message;
            }
        }

        /// <summary>
        /// tts is ignored, and the embed's Description becomes the text only when content is null;
        /// DSharpPlus sends both content and embed to Discord.
        /// </summary>
        public Task<DiscordMessage> SendMessageAsync(string content, bool tts, DiscordEmbedBuilder embed) => Task.FromResult(PostAs(Self, content ?? embed.Description));

        public Task<IReadOnlyList<DiscordMessage>> GetMessagesAsync(int limit, ulong? before, ulong? after)
        {
            lock (messages)
                return Task.FromResult<IReadOnlyList<DiscordMessage>>(messages.Where(m => m.Id > after).Take(limit).ToList());
        }

        /// <summary>
        /// An id that is no longer in the channel gives null here, where DSharpPlus throws
        /// NotFoundException.
        /// </summary>
        public Task<DiscordMessage> GetMessageAsync(ulong id)
        {
            lock (messages)
                return Task.FromResult(messages.FirstOrDefault(m => m.Id == id));
        }
    }

    public class DiscordMessage
    {
        public ulong Id;
        public DiscordUser Author;
        public string Content;
        public DiscordChannel Channel;
        readonly Dictionary<string, DiscordReaction> reactions = new();

        public IReadOnlyList<DiscordReaction> Reactions
        {
            get { lock (reactions) return reactions.Values.ToList(); }
        }

        // another user reacts to the message
        public void ReactAs(DiscordUser user, DiscordEmoji emoji)
        {
            lock (reactions)
            {
                if (!reactions.TryGetValue(emoji.GetDiscordName(), out var reaction))
                    reactions[emoji.GetDiscordName()] = reaction = new DiscordReaction { Emoji = emoji };
                reaction.Users.Add(user);
            }
        }

        public Task CreateReactionAsync(DiscordEmoji emoji)
        {
            ReactAs(Channel.Self, emoji);
            return Task.CompletedTask;
        }

        public Task<IReadOnlyList<DiscordUser>> GetReactionsAsync(DiscordEmoji emoji)
        {
            lock (reactions)
                return Task.FromResult<IReadOnlyList<DiscordUser>>(reactions[emoji.GetDiscordName()].Users.ToList());
        }

        public Task DeleteAsync()
        {
            lock (Channel.messages)
                Channel.messages.Remove(this);
            return Task.CompletedTask;
        }

        public Task ModifyAsync(string content, DiscordEmbedBuilder embed)
        {
            Content = content;
            return Task.CompletedTask;
        }
    }
}

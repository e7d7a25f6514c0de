/*
 * Checks each Selfbot extension against the in-memory stubs, from string command matching to the
 * prompt-and-answer flow of GetUserInput and the KKK image fetch from a local listener.
 * GetUserInput is driven by posting or reacting in the stub channel and then reading the prompt
 * message back.
 */
using DSharpPlus;
using DSharpPlus.CommandsNext;
using DSharpPlus.Entities;
using Selfbot;
using System;
using System.Threading.Tasks;
using Xunit;

public class ExtensionsTests
{
    [Fact]
    public void Commands_match()
    {
        Assert.True("!ping".is_cmd("!ping"));
        Assert.False("!ping x".is_cmd("!ping"));
        Assert.True("!say hi".is_cmd_with_args("!say"));
        Assert.False("!say".is_cmd_with_args("!say"));
        // A trailing space with nothing after it does not count as an argument.
        Assert.False("!say ".is_cmd_with_args("!say"));
        Assert.False("!ping hi".is_cmd_with_args("!say"));
    }

    [Fact]
    public void Tags()
    {
        Assert.Equal("5", new DiscordUser { Id = 5 }.CleanTag());
        Assert.True(new DiscordUser { Id = 100000000000000001 }.CanTag());
        Assert.False(new DiscordUser { Id = 5 }.CanTag());
    }

    [Fact]
    public async Task TryToFindUser_answers_the_guilds_member()
    {
        var member = new DiscordMember { Id = 7 };
        var guild = new DiscordGuild { Members = { member } };
        Assert.Same(member, await guild.TryToFindUser(new DiscordUser { Id = 7 }));
        Assert.Null(await guild.TryToFindUser(new DiscordUser { Id = 8 }));
    }

    [Fact]
    public void TryRemove_cuts_only_longer_text()
    {
        Assert.Equal("hel", "hello".TryRemove(3));
        // Text no longer than the limit comes back unchanged.
        Assert.Equal("hi", "hi".TryRemove(3));
    }

    /// <summary>
    /// Each row gives the user's answer (typed text, a reaction name, or nothing), the expected
    /// result, and the prompt's content afterwards, where null also covers a prompt that no longer
    /// exists.
    /// </summary>
    [Theory]
    [InlineData("yes", "yes", null)]
    [InlineData(":white_check_mark:", "xD", "User is banned.")]
    [InlineData(":x:", null, null)]
    [InlineData(null, null, null)]
    public async Task GetUserInput_outcomes(string answer, string expected, string promptAfter)
    {
        var channel = new DiscordChannel();
        var user = new DiscordMember { Id = 7 };
        // input is left unawaited so that the answer can be posted while GetUserInput is still
        // waiting for it.
        var input = extensions.GetUserInput(new DiscordClient(), user, channel, "Ban him?", 2);
        // The channel was empty, so the only message with an id above 0 is the prompt GetUserInput
        // posted.
        var prompt = (await channel.GetMessagesAsync(1, null, 0))[0];
        if (answer == "yes")
            channel.PostAs(user, answer);
        else if (answer != null)
            prompt.ReactAs(user, DiscordEmoji.FromName(null, answer));
        Assert.Equal(expected, await input);
        Assert.Equal(promptAfter, (await channel.GetMessageAsync(prompt.Id))?.Content);
    }

    [Fact]
    public async Task KKK_fetches_an_image_of_the_commands_type()
    {
        // Uses port 5123, not the example's 5124.
        RamMoe.Start("http://127.0.0.1:5123/");
        Environment.SetEnvironmentVariable("RAM_MOE_URL", "http://127.0.0.1:5123");
        var json = await new CommandContext { Command = new Command { Name = "pat" } }.KKK(null);
        // The stub echoes the query's type, so this shows that the command name "pat" was sent as
        // the image type.
        Assert.Contains("\"type\":\"pat\"", json);
    }
}

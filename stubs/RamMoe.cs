// Stands in for the ram.moe image API (rra.ram.moe), which can't be reached from here:
// answers GET /i/r/?type=T with a randomly picked image of type T.
using System;
using System.Net;
using System.Text;
using System.Threading.Tasks;

public static class RamMoe
{
    public static void Start(string prefix)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add(prefix);
        listener.Start();
        Task.Run(async () =>
        {
            while (true)
            {
                var context = await listener.GetContextAsync();
                var id = Guid.NewGuid().ToString("N");
                var json = $"{{\"id\":\"{id}\",\"type\":\"{context.Request.QueryString["type"]}\",\"path\":\"/i/{id}.gif\",\"nsfw\":false}}";
                await context.Response.OutputStream.WriteAsync(Encoding.UTF8.GetBytes(json));
                context.Response.Close();
            }
        });
    }
}

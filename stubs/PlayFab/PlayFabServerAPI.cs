// Stand-in for the PlayFab server SDK: the one server call the game's framework makes, granting catalog
// items (rewards and items paid through billing) to the logged-in player, answered by PlayFabBackend at once.
using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab.ClientModels;
using static PlayFab.PlayFabBackend;

namespace PlayFab.ServerModels
{
    public class GrantItemsToUserRequest { public string PlayFabId; public List<string> ItemIds; }
    public class GrantItemsToUserResult { public List<ItemInstance> ItemGrantResults; }
}

namespace PlayFab
{
    public static class PlayFabServerAPI
    {
        public static void GrantItemsToUser(ServerModels.GrantItemsToUserRequest request, Action<ServerModels.GrantItemsToUserResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            ServerModels.GrantItemsToUserResult result;
            try
            {
                result = Run(store =>
                {
                    var account = Find(store, request.PlayFabId);
                    return new ServerModels.GrantItemsToUserResult { ItemGrantResults = request.ItemIds.SelectMany(id => Grant(account, CatalogItem(id))).ToList() };
                });
            }
            catch (Refusal)
            {
                errorCallback?.Invoke(new PlayFabError());
                return;
            }
            resultCallback?.Invoke(result);
        }
    }
}

/// <summary>
/// Keeps one shared BasicServer in a static field. CreateServer builds an EntityServer only when no
/// server exists and returns it. For VirtualServer it builds nothing and returns null, and while a
/// server exists it returns null rather than the existing one. GetServer returns the shared server.
/// CloseServer closes and clears it so CreateServer can build again. GetSingleNewServer returns a
/// fresh instance that is not tracked.
/// </summary>
public class ServerFactory
{
   private static BasicServer s_server = null;

   public static BasicServer CreateServer(ServerWorkingType type)
   {
      if (s_server == null)
      {
         switch (type)
         {
            case ServerWorkingType.EntityServer:
               {
                  s_server = new EntityServer();
               }
               break;
            case ServerWorkingType.VirtualServer:
               {

               }
               break;
         }
         return s_server;
      }
      return null;
   }

   public static BasicServer GetServer()
   {
      return s_server;
   }

   public static BasicServer GetSingleNewServer(ServerWorkingType type)
   {
      switch(type)
      {
         case ServerWorkingType.EntityServer:
            {
               return new EntityServer();
            }
      }
      return null;
   }

   public static void CloseServer()
   {
      if (s_server != null)
      {
         s_server.Close();
         s_server = null;
      }
   }

   public static bool HasWorkingServer()
   {
      return s_server != null ? true : false;
   }
}

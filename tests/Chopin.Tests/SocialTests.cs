using SELLEVIK.Chopin;
using Xunit;

namespace Chopin.Tests
{
    public class SocialTests
    {
        // Chat: a room queues remarks and emotions in order until each is sent, and keeps the
        // remarks received for it until the view takes them.
        [Fact]
        public void ChatRoomQueuesSendsAndBuffersReceived()
        {
            var room = new CpChatRoom("room-1", (int)CpChatRoom.Type.Direct);
            Assert.True(room.IsDirect);
            Assert.False(room.IsCachingMessage());

            room.SendMessage("hello", 42);
            room.SendEmotion(7);
            Assert.Equal(CpChatMessage.CategoryType.Normal, room.SendMessageTop.Type);
            Assert.Equal("hello", room.SendMessageTop.Message);
            Assert.Equal(42, room.SendMessageTop.TargetUserId);
            room.PopCachingMessage();
            Assert.Equal(CpChatMessage.CategoryType.Emotion, room.SendMessageTop.Type);
            Assert.Equal("7", room.SendMessageTop.Message);
            room.PopCachingMessage();
            Assert.False(room.IsCachingMessage());

            var received = new CpChatMessage();
            received.Message = "hi";
            room.ParseRecieveMessage(received);
            Assert.Same(received, Assert.Single(room.GetMessageBuffer()));
            room.ClearBuffer();
            Assert.Empty(room.GetMessageBuffer());
        }
    }
}

/*
 * Builds a two-path dialogue tree around a single choice. Four portraits are fetched, and several
 * speakers are given by name string instead. After the options step, each path has its own
 * one-line send-off, then a battle, an empty separator line, and the same long closing exchange
 * and give-back step. The closing lines exist twice because each path is its own chain from the
 * options node. Editing one copy does not change the other.
 */
using UnityEngine;

public class Dialog_13_05 : Dialog_Base {

	// Use this for initialization
	void Start () {
		var root = GetRoot();
		NTree node = null;

		// Only three of the four fetched portraits are used below. The fourth, portrait_enemy_3,
		// is never referenced.
		var portrait_enemy_0 = GetPortrait(0);
		var portrait_boss = GetPortrait(1);
		var portrait_enemy_2 = GetPortrait(2);
		var portrait_enemy_3 = GetPortrait(3);
		//dontTranslate>>>>>>
		root = AddConversationAndWaitingInstruction(root, "Renatus", "我跟幾位大老們負責施法壓制住召喚儀式的進行，你們快趁阿芙蘿還沒完全來到這個世界之前將牠擊退。", 0);
		// The line just before the choice uses the non-waiting conversation variant, as at the
		// other option points.
		root = AddConversationInstruction(root, portrait_boss,"一旦讓牠成功來到這世界，一切就無法挽回了！", 0);

		// The two paths below both start from this returned node.
		node = AddConversationWithOptionsInstruction(root, portrait_enemy_0, "是的，指揮官！", "就算還沒完全現身，我們怎麼可能打得贏？");

		// This is the first path. It starts from node, and its lines sit inside the existing
		// marker comments.
		root = AddConversationAndWaitingInstruction(node, "Renatus", "這世界的存亡就寄託在你們身上了，快上吧！", 0);
		root = AddBeginBattleInstruction(root);
		root = AddWaitForEndInstruction(root);

		// An empty portrait-less line separates the battle end from the boss's parting lines.
		root = AddConversationInstruction(root, null, "", 1);
		root = AddConversationAndWaitingInstruction(root, portrait_boss, "毒血之刃，你們看來沒有準備好啊...", 0);
		root = AddConversationAndWaitingInstruction(root, portrait_enemy_0, "儀式成功破壞了！傳送門看來馬上就會關閉了。", 1);
		root = AddConversationAndWaitingInstruction(root, portrait_boss, "哼哈哈哈... 我們會再回來的.... (慢慢消失)", 0);
		root = AddConversationAndWaitingInstruction(root, "Renatus", "士兵們，你們剛剛做得太好了！", 1);
		root = AddConversationAndWaitingInstruction(root, portrait_enemy_2, "指揮官，你見過這傳說中的惡魔？要不是今天，我一直以為這只是床邊的童話故事呢。", 1);
		root = AddConversationAndWaitingInstruction(root, "Renatus", "嗯，當年我還年輕，聯合王國也還沒建立。當時這裡是一片茂密的叢林，稱為「新海叢林」。一個名叫「影火之環」的組織為了對火之國進行報復，在這裡設下了陷阱，召喚出了三魔將之一的札布里。", 0);
		root = AddConversationAndWaitingInstruction(root, "Renatus", "為了對抗他，我的父親康瑟林帶著六名大祭司，發動了光明神火將札布里再次放逐回異界之中。而我就是其中一名。這個儀式耗盡了他的法力，也讓他在三年後病逝了... ...", 0);
		root = AddConversationAndWaitingInstruction(root, "Renatus", "唉，當年火之國內亂不斷，「影火之環」的領導人菲達是個極具忠誠度的好將領，只是復仇的念頭把他引領到了一個可怕的方向。", 0);
		root = AddConversationAndWaitingInstruction(root, "Inka", "剛剛惡魔似乎提到了「毒血之刃」這名字？", 1);
		root = AddConversationAndWaitingInstruction(root, "Renatus", "是的...看來關於「毒血之刃」的傳聞很可能是真的。", 0);
		root = AddConversationAndWaitingInstruction(root, "Renatus", "傳聞「毒血之刃」是個很古老的組織目標。他們不只規劃了「神殞之戰」，還策劃了「噬神者災厄」事件的發生。這回他們的出現，看來又是一場浩劫了。", 0);
		root = AddConversationAndWaitingInstruction(root, "Renatus", "這些故事三天三夜也說不完，我們還是趕快先收拾這殘局吧，接著要來好好煩惱如何阻止毒血之刃的陰謀了。", 0);
		root = AddGiveBackInstruction(root);
		//<<<<<<dontTranslate

		root = AddConversationAndWaitingInstruction(node, "Renatus", "不到最後一刻，絕對不要失去信念啊！交給你了...", 0);
		// This battle continues the second path, which begins from node just above. From here on
		// its steps repeat the first path's steps one for one, outside the marker comments.
		root = AddBeginBattleInstruction(root);
		root = AddWaitForEndInstruction(root);

		root = AddConversationInstruction(root, null, "", 1);
		root = AddConversationAndWaitingInstruction(root, portrait_boss, "毒血之刃，你們看來沒有準備好啊...", 0);
		root = AddConversationAndWaitingInstruction(root, portrait_enemy_0, "儀式成功破壞了！傳送門看來馬上就會關閉了。", 1);
		root = AddConversationAndWaitingInstruction(root, portrait_boss, "哼哈哈哈... 我們會再回來的.... (慢慢消失)", 0);
		root = AddConversationAndWaitingInstruction(root, "Renatus", "士兵們，你們剛剛做得太好了！", 1);
		root = AddConversationAndWaitingInstruction(root, portrait_enemy_2, "指揮官，你見過這傳說中的惡魔？要不是今天，我一直以為這只是床邊的童話故事呢。", 1);
		root = AddConversationAndWaitingInstruction(root, "Renatus", "嗯，當年我還年輕，聯合王國也還沒建立。當時這裡是一片茂密的叢林，稱為「新海叢林」。一個名叫「影火之環」的組織為了對火之國進行報復，在這裡設下了陷阱，召喚出了三魔將之一的札布里。", 0);
		root = AddConversationAndWaitingInstruction(root, "Renatus", "為了對抗他，我的父親康瑟林帶著六名大祭司，發動了光明神火將札布里再次放逐回異界之中。而我就是其中一名。這個儀式耗盡了他的法力，也讓他在三年後病逝了... ...", 0);
		root = AddConversationAndWaitingInstruction(root, "Renatus", "唉，當年火之國內亂不斷，「影火之環」的領導人菲達是個極具忠誠度的好將領，只是復仇的念頭把他引領到了一個可怕的方向。", 0);
		root = AddConversationAndWaitingInstruction(root, "Inka", "剛剛惡魔似乎提到了「毒血之刃」這名字？", 1);
		root = AddConversationAndWaitingInstruction(root, "Renatus", "是的...看來關於「毒血之刃」的傳聞很可能是真的。", 0);
		root = AddConversationAndWaitingInstruction(root, "Renatus", "傳聞「毒血之刃」是個很古老的組織目標。他們不只規劃了「神殞之戰」，還策劃了「噬神者災厄」事件的發生。這回他們的出現，看來又是一場浩劫了。", 0);
		root = AddConversationAndWaitingInstruction(root, "Renatus", "這些故事三天三夜也說不完，我們還是趕快先收拾這殘局吧，接著要來好好煩惱如何阻止毒血之刃的陰謀了。", 0);
		// Ends the second path in the same way as the first.
		root = AddGiveBackInstruction(root);
	}

}

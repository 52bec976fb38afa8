/*
 * A linked-list node that carries a WordObserver and a ranking made of SpaceCount, WordsCount and
 * UnLen.
 */
namespace Library.Bll{public class Node:System.IComparable<Node>,System.Collections.Generic.IComparer<Node>{public WordObserver Observer{get;set;}public Node Next{get;set;}public int SpaceCount{get;set;}public int
WordsCount{get;set;}public int UnLen{get;set;}public Node(WordObserver observer,Node next,int spaceCount,int wordsCount,int unLen){Observer=observer;Next=next;SpaceCount=spaceCount;WordsCount=wordsCount;UnLen=unLen;}public Node(){}
/// <summary>
/// Ranks by fewer spaces, then more words, then smaller UnLen, so (1,3,0) sorts before (1,2,0).
/// </summary>
public int CompareTo(Node n){return Compare(this,n);}public int Compare(Node a,Node b){if(a.SpaceCount<b.SpaceCount){return-1;}if(a.SpaceCount>b.SpaceCount){return 1;}if(a.WordsCount<b.WordsCount){return 1;}if
(a.WordsCount>b.WordsCount){return-1;}if(a.UnLen<b.UnLen){return-1;}if(a.UnLen>b.UnLen){return 1;}return 0;}}}

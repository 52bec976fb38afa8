namespace Library.Bll{public static class OperationExtension{public static void Append(this System.Collections.Generic.List<string>wordLists,string text,string word,int pos,int step,int
nextPos){wordLists.Add(word);if(step<nextPos){string rest=text.Substring(step,nextPos-step);wordLists.Add(rest);
}}public static Node Reverse(this Node n,int len){if(len==1){return n;}Node previous=null;Node current=n;for(;len>0;len--){if(current!=null){Node moved=current;current=current.Next;moved.Next=previous;previous=moved;}}return previous;}}}

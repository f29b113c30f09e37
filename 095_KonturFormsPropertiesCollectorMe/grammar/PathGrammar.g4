// Grammar of the paths of property sets, e.g. "/Файл/Документ/СвПл[@Код = '1' and Сумма/@Знач > 0]/*/@ИНН".
// A path is a row of steps "/name" (a repeated step is "/name[filter]{collation}/*"), ending with
// an attribute "/@name", the inner text "/#text" or the index of the repeated element "/#index";
// "/" alone is the document root.
// The C# parser and lexer in ../src/AntlrParser are generated from this file:
//   antlr4 -Dlanguage=CSharp -package AntlrParser -no-listener -visitor -o /tmp/gen PathGrammar.g4
// and only PathGrammarParser.cs and PathGrammarLexer.cs are copied (the visitor interface and base
// class in ../src/AntlrParser are the project's own).
grammar PathGrammar;

path : '/' EOF
     | token* ('/' endToken)? EOF
     ;

token : '/' (multipleElement | element) ;

star : '*' ;

multipleElement : element filter? collation? '/' star ;

root : '@' ;

element : elName | root ;

attrName : SimpleChars ('/' SimpleChars)* ;

elName : SimpleChars ;

endToken : attribute | innerText | index ;

attribute : '@' attrName ;

innerText : '#text' ;

index : '#index' ;

simplePath : ((elName | star) '/')* (elName | star | endToken) ;

operand : String | Number | var | simplePath ;

var : '%' SimpleChars ;

filter : '[' orExpression? ']' ;

collation : '{' endToken (',' endToken)* '}' ;

orExpression : andExpression (Or andExpression)* ;

andExpression : bracket (And bracket)* ;

bracket : comparison | '(' orExpression ')' ;

comparison : operand Operation operand ;

Operation : '=' | '!=' | '>' | '>=' | '<' | '<=' ;

And : 'and' ;

Or : 'or' ;

String : '\'' ~'\''* '\'' ;

Number : '-'? [0-9]+ ([.,] [0-9]+)? ;

SimpleChars : [\p{L}\p{N}_.:\-]+ ;

WS : [ \t\r\n]+ -> skip ;
